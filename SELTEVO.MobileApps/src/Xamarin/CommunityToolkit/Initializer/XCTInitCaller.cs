using Xamarin.CommunityToolkit.Helpers;

namespace Xamarin.CommunityToolkit.Initializer
{
    /// <summary>
    /// Класс с методом CallInit(), вызывающим инициализацию XCT.
    /// </summary>
    internal sealed class XCTInitCaller
    {
        /// <summary>
        /// Вызывает инициализацию XCT.
        /// </summary>
        public void CallInit()
        {
            // This is a static call and the instance holds no state, so any instance will do.
            XCT.Init();
        }
    }
}
