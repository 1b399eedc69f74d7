/*
 * Fills an embedded PDF template with 1099-S data and returns the PDF or prints it, with
 * FORMS_PER_PAGE set to 0. Inputs are filtered to I_1099_S and turned into FieldData lists.
 * FillFormsData then makes page lists, which Generate applies page by page to the template from
 * RESOURCE_NAME. With 0 slots, Destination mode produces one empty page list per form. The packing
 * mode still gives each form its own page numbered as slot 1. PrintToPDF returns a MemoryStream,
 * and Print hands saved files to Render.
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
    /// Holds no state; its attributes record the form type, year and PDF name.
    /// </summary>
    [FormType("1099-S")]
    [FormYear(2026)]
    [Print("5161-1099S-2026-Backer.pdf")]
    public class Print_5161_1099S_2026_Backer : IPrint,IPhysicalPrint
    {

        /// <summary>
        /// Must match an embedded resource name exactly, or GetManifestResourceStream returns null.
        /// </summary>
        public const string RESOURCE_NAME = "1aa3e0f9-f347-4a7d-abeb-f4a6775085a1";
        /// <summary>
        /// With 0, the slot loop in Destination mode never runs, while packing mode breaks the page
        /// after every form.
        /// </summary>
        public const int FORMS_PER_PAGE = 0;


        /// <summary>
        /// Keeps the I_1099_S objects in input order and drops everything else.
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
        /// Throws when filtering leaves nothing, so the template is never loaded for an input with
        /// no I_1099_S objects.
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
            // For Destination, formsData holds one empty list per form; otherwise it holds one
            // list per form with "#" fields ending in 1.
            var assembly = Assembly.GetExecutingAssembly();
            var resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            // Generate receives the template stream, IsDraft, and whether PrintType is Devided;
            // every page list is then applied in order.
            Generate generator = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Devided);
            foreach (var formData in formsData)
            {
                generator.ApplyDataToPage(formData);
            }
            // The PDF is saved to a temp file, copied into memory and the file deleted, as
            // Generate saves only to a path.
            string tempFile = Path.GetTempFileName();
            generator.Save(tempFile);
            MemoryStream result = new MemoryStream(File.ReadAllBytes(tempFile));
            result.Position = 0;
            File.Delete(tempFile);
            return result;
        }

        /// <summary>
        /// Same preparation as PrintToPDF, but the pages go to files that Render prints with the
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
        /// Builds per-page lists from cloned fields, so the caller's FieldData names stay
        /// unchanged.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            List<List<FieldData>> output = new List<List<FieldData>>();
            if (sameRecipientPerPage)
            {
                foreach (var dataform in data)
                {
                    var formData = new List<FieldData>();
                    // With numberOfFormsPerPage 0 the condition fails at formNo 1. No fields or
                    // defaults are added, and the empty list is still added as a page.
                    for (int formNo = 1; formNo <= numberOfFormsPerPage; formNo++)
                    {
                        foreach (var field in dataform)
                        {
                            var FieldClone = field.Clone();
                            // Only "#" names gain the slot suffix; others keep their names.
                            if (FieldClone.Name.Contains("#"))
                            {
                                FieldClone.Name = FieldClone.Name + formNo.ToString();
                            }
                            formData.Add(FieldClone);

                        }
                        //Add default data per form
                        if (defaultData.Count > 0)
                        {
                            formData.AddRange(defaultData);
                        }
                    }
                    output.Add(formData);
                }
            }
            else
            {
                // Packing mode: forms take slots in order and a page closes when the slot count is
                // reached.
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
                        // Picks defaults whose name ends in the slot number; with 0 slots that is
                        // always 1.
                        formData.AddRange(specificDefault);
                    }
                    // 1 >= 0 is always true here, so each form becomes one page.
                    if (formNo >= numberOfFormsPerPage)
                    {
                        output.Add(formData);
                        // Zeroed because the increment below follows, so every form starts at slot
                        // 1.
                        formNo = 0;
                        formData = new List<FieldData>();
                    }
                    formNo++;
                }
                // Every form has been flushed in the loop, so only a non-empty remainder would be
                // added here.
                if (formData.Count > 0)
                {
                    output.Add(formData);
                }
            }
            return output;
        }
    }
}
