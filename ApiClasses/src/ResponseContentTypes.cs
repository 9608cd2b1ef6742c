namespace SELTEVO.ApiClasses
{
    public enum ResponseContentTypes
    {
        Json,
        /// <summary>
        /// Raw bytes, returned as byte[].
        /// </summary>
        Octet
    }
}
