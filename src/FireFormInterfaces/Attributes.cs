using System;

namespace FireFormInterfaces
{
    /// <summary>
    /// Names the form that a class holds, prints or stores, such as "1099-S".
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FormTypeAttribute : Attribute
    {
        public FormTypeAttribute(string formType)
        {
            FormType = formType;
        }

        public string FormType { get; }
    }

    /// <summary>
    /// Names the tax year of the form that a class handles.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FormYearAttribute : Attribute
    {
        public FormYearAttribute(short formYear)
        {
            FormYear = formYear;
        }

        public short FormYear { get; }
    }

    /// <summary>
    /// Marks a class whose objects hold one form's data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataObjectAttribute : Attribute
    {
    }

    /// <summary>
    /// Names the class that stores and reloads the objects of a data class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataOperationClassAttribute : Attribute
    {
        public DataOperationClassAttribute(Type dataOperationClass)
        {
            DataOperationClass = dataOperationClass;
        }

        public Type DataOperationClass { get; }
    }

    /// <summary>
    /// Marks a class that stores and reloads form objects in the database.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataOperationsAttribute : Attribute
    {
    }

    /// <summary>
    /// Names the PDF template that a print class fills.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PrintAttribute : Attribute
    {
        public PrintAttribute(string templateName)
        {
            TemplateName = templateName;
        }

        public string TemplateName { get; }
    }
}
