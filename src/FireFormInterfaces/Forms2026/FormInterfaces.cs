namespace FireFormInterfaces.Forms2026
{
    // The other 2026 forms. The 1099-S validation tests a record against them with "is" to pick
    // the rules of each form.
    public interface I_1042_S { }
    public interface I_1094_C { }
    public interface I_1095_B { }
    public interface I_1095_C { }
    public interface I_1098 { }
    public interface I_1098_T { }
    public interface I_1099_A { }
    public interface I_1099_B { }
    public interface I_1099_C { }
    public interface I_1099_DIV { }
    public interface I_1099_G { }
    public interface I_1099_INT { }
    public interface I_1099_K { }
    public interface I_1099_MISC { }
    public interface I_1099_NEC { }
    public interface I_1099_R { }
    public interface I_5498 { }
    public interface I_5498_QA { }
    public interface I_5498_SA { }
    public interface I_940 { }
    public interface I_941 { }
    public interface IW_2 { }
    public interface IW_2C { }
}
