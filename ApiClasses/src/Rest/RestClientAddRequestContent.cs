namespace ApiClasses.Rest
{
    public partial class RestClientAddRequestContent:IRequestMiddleware
    {
    }
}
