/*
 * Validates against a license type, reports errors as summary, report and text, and also offers
 * repair and a closed check.
 */
#nullable enable

internal interface IValidator
{
    bool IsClosed();
    void Repair();
    bool Validate(LicenseType licenseType);
    bool HasErrors();
    string GetSummary();
    string GetReport();
    string GetErrorText();
    void ClearErrors();
    string GetName();
}
