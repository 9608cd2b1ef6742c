// Stand-in for Android's Java.Lang and Javax.Crypto namespaces, for running the app without Android.
// There is no Java VM: an object is a plain .NET object that can be disposed.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public sealed class Class : Object
    {
        Class(Type type)
        {
            Type = type;
        }

        internal Type Type { get; }

        public string Name => Type.FullName;

        public static Class FromType(Type type) => new Class(type);
    }
}

namespace Javax.Crypto
{
    public class Cipher : Java.Lang.Object
    {
        Cipher(string transformation)
        {
            Algorithm = transformation;
        }

        public string Algorithm { get; }

        public static Cipher GetInstance(string transformation) => new Cipher(transformation);
    }
}
