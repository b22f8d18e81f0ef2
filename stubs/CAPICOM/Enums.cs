// Stand-in for CAPICOM's enumerations: only the values that the project uses.
namespace CAPICOM
{
    public enum CAPICOM_STORE_LOCATION
    {
        /// <summary>
        /// This value is implicitly zero here, while in CAPICOM it is 2.
        /// </summary>
        CAPICOM_CURRENT_USER_STORE,
        CAPICOM_SMART_CARD_USER_STORE
    }

    public enum CAPICOM_STORE_OPEN_MODE
    {
        CAPICOM_STORE_OPEN_READ_ONLY
    }

    public enum CAPICOM_ENCODING_TYPE
    {
        CAPICOM_ENCODE_BASE64
    }

    public enum CAPICOM_SIGNED_DATA_VERIFY_FLAG
    {
        CAPICOM_VERIFY_SIGNATURE_ONLY,
        CAPICOM_VERIFY_SIGNATURE_AND_CERTIFICATE
    }

    public enum CAPICOM_CERT_INFO_TYPE
    {
        CAPICOM_CERT_INFO_SUBJECT_SIMPLE_NAME
    }
}
