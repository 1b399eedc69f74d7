/*
 * Fills an embedded PDF template that has two 1099-S slots per page, then returns the PDF as a
 * stream or prints it. Inputs are filtered to I_1099_S and turned into FieldData lists.
 * FillFormsData either copies each form into both slots of its own page or packs two forms per
 * page. It numbers "#" fields 1 or 2 by slot. Generate fills one page per list from the template
 * at RESOURCE_NAME. PrintToPDF returns a MemoryStream, and Print passes saved files to Render.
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
    /// Stateless; its attributes give the form type, year and PDF name.
    /// </summary>
    [FormType("1099-S")]
    [FormYear(2026)]
    [Print("5161-1099S-2026-OUTPUT.pdf")]
    public class Print_5161_1099S_2026_OUTPUT : IPrint,IPhysicalPrint
    {

        /// <summary>
        /// GetManifestResourceStream returns null unless an embedded resource carries exactly this
        /// name.
        /// </summary>
        public const string RESOURCE_NAME = "ed8412b5-5625-4304-9ad4-dec1ce892296";
        /// <summary>
        /// Two slots per page: Destination repeats one form in both slots, while other kinds put
        /// consecutive forms side by side.
        /// </summary>
        public const int FORMS_PER_PAGE = 2;


        /// <summary>
        /// Keeps input order among the I_1099_S implementers and drops all other objects.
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
        /// Throws before touching the template when no input implements I_1099_S.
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
            // Three forms give three pages in Destination mode, or two pages otherwise: the first
            // page holds forms 1 and 2, the second holds form 3.
            var assembly = Assembly.GetExecutingAssembly();
            var resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            // The IsDraft flag and whether PrintType is Devided go to Generate, which fills one
            // page per list in order.
            Generate generator = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Devided);
            foreach (var formData in formsData)
            {
                generator.ApplyDataToPage(formData);
            }
            // Generate saves only to a path, so the PDF is read from a temp file into memory and
            // the file deleted.
            string tempFile = Path.GetTempFileName();
            generator.Save(tempFile);
            MemoryStream result = new MemoryStream(File.ReadAllBytes(tempFile));
            result.Position = 0;
            File.Delete(tempFile);
            return result;
        }

        /// <summary>
        /// Runs the PrintToPDF preparation, then prints the saved files through Render with both
        /// pre-printed offsets.
        /// </summary>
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
        /// Converts per-form lists into per-page lists, cloning each field so renaming never
        /// touches the caller's objects.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            List<List<FieldData>> output = new List<List<FieldData>>();
            if (sameRecipientPerPage)
            {
                foreach (var dataform in data)
                {
                    var formData = new List<FieldData>();
                    // Runs for slots 1 and 2, so "Box#" is added twice, as "Box#1" and "Box#2", on
                    // the same page.
                    for (int formNo = 1; formNo <= numberOfFormsPerPage; formNo++)
                    {
                        foreach (var field in dataform)
                        {
                            var FieldClone = field.Clone();
                            // Names without "#" are added unchanged in both slots, so the page
                            // list holds them twice.
                            if (FieldClone.Name.Contains("#"))
                            {
                                FieldClone.Name = FieldClone.Name + formNo.ToString();
                            }
                            formData.Add(FieldClone);

                        }
                        //Add default data per form
                        if (defaultData.Count > 0)
                        {
                            // All defaults are appended after each slot as the same objects, so
                            // two slots list them twice.
                            formData.AddRange(defaultData);
                        }
                    }
                    output.Add(formData);
                }
            }
            else
            {
                // Packing: forms go to slot 1, then slot 2, and a page closes after slot 2.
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
                        // Slot 2 takes only defaults whose name ends in "2", and slot 1 only those
                        // ending in "1".
                        formData.AddRange(specificDefault);
                    }
                    // Reached after the second form on a page (formNo 2 >= 2), which flushes the
                    // page.
                    if (formNo >= numberOfFormsPerPage)
                    {
                        output.Add(formData);
                        // Set to 0 because the increment below brings the next form to slot 1.
                        formNo = 0;
                        formData = new List<FieldData>();
                    }
                    formNo++;
                }
                // Flushes an odd last form left alone in slot 1, such as the third of three.
                if (formData.Count > 0)
                {
                    output.Add(formData);
                }
            }
            return output;
        }
    }
}
