namespace FireFormValidations
{
    /// <summary>
    /// The outcome of validating one record: its Id, the overall flag and the keyed message text.
    /// </summary>
    public class ValidationResult
    {
        public ValidationResult(long id, bool isValid, string result)
        {
            Id = id;
            IsValid = isValid;
            Result = result;
        }

        public long Id { get; }
        public bool IsValid { get; }
        public string Result { get; }
    }
}
