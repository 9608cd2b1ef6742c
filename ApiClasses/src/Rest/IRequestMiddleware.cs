/*
 * Declares an interface with no members; implementing it requires nothing.
 */
namespace ApiClasses.Rest
{
    public interface IRequestMiddleware
    {
    }
}
