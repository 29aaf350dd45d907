using System;
using System.ComponentModel;

namespace MECore
{
    /// <summary>
    /// Start block temperature of a method; Changed is raised only when the value really changes.
    /// </summary>
    public class StartTemperature
    {
        private double _temperature;

        public event PropertyChangedEventHandler Changed;

        public double Temperature
        {
            get { return _temperature; }
            set
            {
                if (_temperature != value)
                {
                    // A listener that refuses the value puts the former one back.
                    var former = _temperature;
                    _temperature = value;
                    try
                    {
                        Changed?.Invoke(this, new PropertyChangedEventArgs(nameof(Temperature)));
                    }
                    catch (Exception)
                    {
                        _temperature = former;
                        throw;
                    }
                }
            }
        }
    }
}
