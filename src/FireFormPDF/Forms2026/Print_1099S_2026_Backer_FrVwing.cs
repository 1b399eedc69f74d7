/*
 * Fills an embedded PDF template with 1099-S data, one form slot per page, and either returns the
 * result as a stream or sends it to a printer. PrintToPDF and Print follow the same path.
 * ExtractOperableItems keeps the I_1099_S inputs, and each one becomes a FieldData list.
 * FillFormsData groups those lists into page lists and numbers the "#" fields by slot. A Generate
 * instance then fills one template page per list. Only the last step differs: a temp file read
 * back into memory, or files passed to Render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using FireFormInterfaces;
using FireFormPDF;
using FireFormInterfaces.Forms2026;
using FireFormData.Forms2026;
namespace FireFormPDF.Forms2026
{
    /// <summary>
    /// Carries its form type, year and PDF name as attributes and holds no instance state, so each
    /// call depends only on its arguments.
    /// </summary>
    [FormType("1099-S")]
    [FormYear(2026)]
    [Print("1099S-2026-Backer-FrVwing.pdf")]
    public class Print_1099S_2026_Backer_FrVwing : IPrint,IPhysicalPrint
    {

        /// <summary>
        /// Manifest resource name of the embedded template. GetManifestResourceStream returns null
        /// when no resource has exactly this name.
        /// </summary>
        public const string RESOURCE_NAME = "9b0f9f6a-8c03-4cfc-bcdf-de748aa4cc49";
        /// <summary>
        /// Slot count per page and page break point in FillFormsData; with 1, every form gets its
        /// own page and every "#" field ends in 1.
        /// </summary>
        public const int FORMS_PER_PAGE = 1;


        /// <summary>
        /// Keeps, in input order, the objects whose runtime type implements I_1099_S and silently
        /// drops the rest.
        /// </summary>
        public List<I_1099_S> ExtractOperableItems(List<object> objects)
        {
            Type type = typeof(I_1099_S);

            List<I_1099_S> typedList = objects
            .Where(q => type.IsAssignableFrom(q.GetType()))
            .Select(q => (I_1099_S)q)
            .ToList();

            return typedList;
        }



        /// <summary>
        /// Throws when no input implements I_1099_S, so an empty or unrelated list never reaches
        /// the template.
        /// </summary>
        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            var frms = ExtractOperableItems(forms);
            if (frms.Count == 0)
            {
                throw new Exception("No printable forms found");
            }
            List<List<FieldData>> data = new List<List<FieldData>>();
            foreach (var form in frms)
            {
                _1099_S form1099 = form as _1099_S;
                var formData = form1099.ToFieldData();
                data.Add(formData);
            }
            //fill data 

            var formsData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Destination, parameters.DefaultData);
            // formsData now holds one field list per page, in form order. Destination gives each
            // form its own page; any other FormKind packs forms into slots.
            var assembly = Assembly.GetExecutingAssembly();
            var resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            Generate generator = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Devided);
            foreach (var formData in formsData)
            {
                generator.ApplyDataToPage(formData);
            }
            // Generate saves to a path, so the PDF goes through a temp file whose bytes are copied
            // into memory before the file is deleted.
            string tempFile = Path.GetTempFileName();
            generator.Save(tempFile);
            MemoryStream result = new MemoryStream(File.ReadAllBytes(tempFile));
            result.Position = 0;
            File.Delete(tempFile);
            return result;
        }

        public void Print(List<object> forms, PrintParameters parameters)
        {

            var frms = ExtractOperableItems(forms);
            if (frms.Count == 0)
            {
                throw new Exception("No printable forms found");
            }
            List<List<FieldData>> data = new List<List<FieldData>>();
            
            foreach (var form in frms)
            {
                _1099_S form1099 = form as _1099_S;
                var formData = form1099.ToFieldData();
                data.Add(formData);
            }
            //fill data 
            var formsData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Destination,parameters.DefaultData);
            var assembly = Assembly.GetExecutingAssembly();
            var resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            Generate generator = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Devided);
            foreach (var formData in formsData)
            {
                generator.ApplyDataToPage(formData);
            }

            List<string> files = generator.SaveToFiles();
            Render renderer = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            renderer.PrintPdf();
            
        }

        /// <summary>
        /// Turns per-form field lists into per-page lists. Fields are cloned before renaming, so
        /// the caller's FieldData objects keep their names.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            List<List<FieldData>> output = new List<List<FieldData>>();
            if (sameRecipientPerPage)
            {
                foreach (var dataform in data)
                {
                    var formData = new List<FieldData>();
                    // Slots count from 1. With numberOfFormsPerPage 1 this runs once, so "Box#"
                    // becomes "Box#1".
                    for (int formNo = 1; formNo <= numberOfFormsPerPage; formNo++)
                    {
                        foreach (var field in dataform)
                        {
                            var FieldClone = field.Clone();
                            // Only names containing "#" get the slot number; other names are
                            // shared by every slot on the page.
                            if (FieldClone.Name.Contains("#"))
                            {
                                FieldClone.Name = FieldClone.Name + formNo.ToString();
                            }
                            formData.Add(FieldClone);

                        }
                        //Add default data per form
                        if (defaultData.Count > 0)
                        {
                            // Defaults are added after each slot as the same objects, neither
                            // cloned nor renamed.
                            formData.AddRange(defaultData);
                        }
                    }
                    output.Add(formData);
                }
            }
            else
            {
                int formNo = 1;
                var formData = new List<FieldData>();
                foreach (var dataform in data)
                {
                    foreach (var field in dataform)
                    {
                        var FieldClone = field.Clone();
                        if (FieldClone.Name.Contains("#"))
                        {
                            FieldClone.Name = FieldClone.Name + formNo.ToString();
                        }
                        formData.Add(FieldClone);

                    }
                    //Add default data per form
                    if (defaultData.Count > 0)
                    {
                        //select those specific formNo 
                        var specificDefault = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        // Only defaults whose name ends in the slot number's digits are taken,
                        // e.g. names ending in "1" for slot 1.
                        formData.AddRange(specificDefault);
                    }
                    // With a slot count of 1 this holds after every form, so three forms make
                    // three pages.
                    if (formNo >= numberOfFormsPerPage)
                    {
                        output.Add(formData);
                        // Set to 0 because the increment below runs on every pass, putting the
                        // next form in slot 1.
                        formNo = 0;
                        formData = new List<FieldData>();
                    }
                    formNo++;
                }
                // With a slot count of 1 every form has already been flushed, so this only catches
                // a list left over when the count is higher.
                if (formData.Count > 0)
                {
                    output.Add(formData);
                }
            }
            return output;
        }
    }
}
