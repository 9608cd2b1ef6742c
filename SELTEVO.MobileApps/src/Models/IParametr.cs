/*
 * A stored value that can be read, written and removed. Typed variants for bool, string, int and
 * DateTime let each kind be requested through its own interface.
 */
using System;

namespace SELTEVO.MobileApps.Models
{
    public interface IParametr<T>
    {
        T Get();
        void Set(T value);
        void Remove();
    }

    public interface IBoolParametr : IParametr<bool> { }

    public interface IStringParametr : IParametr<string> { }

    public interface IIntegerParametr : IParametr<int> { }

    public interface IDateTimeParametr : IParametr<DateTime> { }
}
