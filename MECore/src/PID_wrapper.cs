using MECore.Methods;

namespace MECore
{
    /// <summary>
    /// PID entry of the editor's combo column: Text is shown, Value is stored.
    /// </summary>
    public class PID_wrapper
    {
        public PID_wrapper(PID pid)
        {
            Value = pid;
        }

        public PID Value { get; set; }

        public string Text
        {
            get { return Value.Number.ToString(); }
        }
    }
}
