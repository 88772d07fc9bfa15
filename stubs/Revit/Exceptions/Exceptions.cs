// Part of the Revit stand-in: the exceptions of Autodesk.Revit.Exceptions.
using System;

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException() { }
        public ApplicationException(string message) : base(message) { }
        public ApplicationException(string message, Exception inner) : base(message, inner) { }
    }

    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException() : base("The user aborted the pick operation.") { }
        public OperationCanceledException(string message) : base(message) { }
    }

    public class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException() { }
        public InvalidOperationException(string message) : base(message) { }
    }

    public class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException() : base("Attempt to modify the model outside of transaction.") { }
    }

    public class ArgumentException : System.ArgumentException
    {
        public ArgumentException() { }
        public ArgumentException(string message) : base(message) { }
    }

    public class ArgumentNullException : ArgumentException
    {
        public ArgumentNullException(string message) : base(message) { }
    }

    public class ArgumentOutOfRangeException : ArgumentException
    {
        public ArgumentOutOfRangeException(string message) : base(message) { }
    }

    public class InvalidObjectException : InvalidOperationException
    {
        public InvalidObjectException() : base("The referenced object is not valid, possibly because it has been deleted from the database, or its creation was undone.") { }
    }

    public class FileNotFoundException : ApplicationException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
