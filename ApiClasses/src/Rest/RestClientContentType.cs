/*
 * Names the content types a REST request or response can use; None is 0.
 */
namespace ApiClasses.Rest
{
    public enum RestClientContentType
    {
        None,
        Json,
        Xml,
        TextHtml,
        MultipartFormData,
        WWWFormUrlencoded
    }
}
