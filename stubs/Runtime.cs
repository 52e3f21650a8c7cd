// Stand-in for the CAD host's Runtime API: the exception that the host throws for a failed call.
namespace ZwSoft.ZwCAD.Runtime
{
    public class Exception : System.Exception
    {
        public Exception(string message) : base(message)
        {
        }
    }
}
