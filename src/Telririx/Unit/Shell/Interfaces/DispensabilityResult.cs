/*
 * The result of a dispensability check: a flag, a text message and a dispensable value.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    public class DispensabilityResult
    {
        public bool IsDispensable { get; set; }

        public string ResultText { get; set; }

        public int DispensableValue { get; set; }
    }
}
