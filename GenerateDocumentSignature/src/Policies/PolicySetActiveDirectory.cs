namespace GenerateDocumentSignature.Policies
{
    /// <summary>
    /// Notes: Currently Unused
    /// </summary>
    class PolicySetActiveDirectory
    {
    }
}
