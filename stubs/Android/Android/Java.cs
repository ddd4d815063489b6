// Stand-in for Xamarin.Android's Java.Lang / Java.IO bindings and Android.Runtime (Mono.Android).
using System;

namespace Java.Lang
{
    public partial class Object : IDisposable
    {
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }

    public partial class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public partial class File : Java.Lang.Object
    {
        /// <summary>
        /// The path is made absolute here, so Path and AbsolutePath always agree. Java's File keeps
        /// the path as given and only resolves it for AbsolutePath.
        /// </summary>
        public File(string path) { Path = System.IO.Path.GetFullPath(path); }
        public string Path { get; }
        public string AbsolutePath => Path;
        public override string ToString() => Path;
    }
}

namespace Android.Runtime
{
    public static partial class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>Raises UnhandledExceptionRaiser; true when a handler marked it handled.</summary>
        public static bool RaiseUnhandled(System.Exception ex)
        {
            var handler = UnhandledExceptionRaiser;
            if (handler == null) return false;
            var e = new RaiseThrowableEventArgs(ex);
            handler(null, e);
            return e.Handled;
        }
    }

    public partial class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(System.Exception e) { Exception = e; }
        public System.Exception Exception { get; }
        public bool Handled { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public partial class GeneratedEnumAttribute : Attribute { }
}
