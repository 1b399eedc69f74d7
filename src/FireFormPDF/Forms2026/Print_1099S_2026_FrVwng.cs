/*
 * Writes 1099-S data into an embedded PDF template with one form slot per page, returning a stream
 * or printing it. Both public methods filter the inputs to I_1099_S and turn each form into a
 * FieldData list. FillFormsData builds page lists from these and appends slot numbers to "#" field
 * names. Generate then applies those lists page by page to the template named by RESOURCE_NAME.
 * PrintToPDF returns the saved PDF as a MemoryStream, while Print saves files and hands them to
 * Render.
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
    /// Stateless; the attributes give its form type, year and PDF name, and each call works only
    /// from its arguments.
    /// </summary>
    [FormType("1099-S")]
    [FormYear(2026)]
    [Print("1099S-2026-FrVwng.pdf")]
    public class Print_1099S_2026_FrVwng : IPrint,IPhysicalPrint
    {

        /// <summary>
        /// Name passed to GetManifestResourceStream, which yields null unless an embedded resource
        /// has exactly this name.
        /// </summary>
        public const string RESOURCE_NAME = "bdfffd5e-af9e-4bcd-a2a4-b073e0cc930a";
        /// <summary>
        /// Number of slots per page. With 1, FillFormsData puts each form on its own page and ends
        /// every "#" name in 1.
        /// </summary>
        public const int FORMS_PER_PAGE = 1;


        /// <summary>
        /// Filters by runtime type, keeping I_1099_S implementers in their original order.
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
        /// Builds the PDF in memory. The count check stops an input with no I_1099_S objects before
        /// any template work.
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
            // formsData has one list per page. FormKind Destination repeats each form across its
            // page's slots; other kinds fill slots with successive forms.
            var assembly = Assembly.GetExecutingAssembly();
            var resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            // Each ApplyDataToPage call fills one page, in formsData order, using the IsDraft flag
            // and whether PrintType is Devided.
            Generate generator = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Devided);
            foreach (var formData in formsData)
            {
                generator.ApplyDataToPage(formData);
            }
            // Generate only saves to a path, so the bytes are read back from a temp file and the
            // file is removed.
            string tempFile = Path.GetTempFileName();
            generator.Save(tempFile);
            MemoryStream result = new MemoryStream(File.ReadAllBytes(tempFile));
            result.Position = 0;
            File.Delete(tempFile);
            return result;
        }

        /// <summary>
        /// Same pipeline as PrintToPDF, except that the pages are saved to files and printed by
        /// Render using the pre-printed position and size offsets.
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
        /// Maps per-form field lists to per-page lists. Each field is cloned first so renaming
        /// leaves the caller's objects untouched.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            List<List<FieldData>> output = new List<List<FieldData>>();
            if (sameRecipientPerPage)
            {
                foreach (var dataform in data)
                {
                    var formData = new List<FieldData>();
                    // Runs once per slot. With one slot, a field "Amt#" is added once as "Amt#1".
                    for (int formNo = 1; formNo <= numberOfFormsPerPage; formNo++)
                    {
                        foreach (var field in dataform)
                        {
                            var FieldClone = field.Clone();
                            // Names without "#" are added unchanged, so all slots on a page share
                            // them.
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
                // Packs forms into slots in order and starts a new page when the slots are full.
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
                        // Picks defaults whose name ends with the slot number's text; slot 1 takes
                        // names ending in "1".
                        formData.AddRange(specificDefault);
                    }
                    // True after every form when the slot count is 1, so each form is flushed as
                    // its own page.
                    if (formNo >= numberOfFormsPerPage)
                    {
                        output.Add(formData);
                        // Reset to 0 because of the increment below, which moves the next form to
                        // slot 1.
                        formNo = 0;
                        formData = new List<FieldData>();
                    }
                    formNo++;
                }
                // Flushes a leftover page. With one slot nothing remains here, since every form
                // was flushed in the loop.
                if (formData.Count > 0)
                {
                    output.Add(formData);
                }
            }
            return output;
        }
    }
}
