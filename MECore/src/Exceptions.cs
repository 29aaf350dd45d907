using System;

namespace MECore
{
    /// <summary>
    /// A temperature outside its limits.
    /// </summary>
    public class TemperatureException : ArgumentException
    {
        public TemperatureException(string message) : base(message) { }

        public TemperatureException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// A slope outside its limits.
    /// </summary>
    public class SlopeException : ArgumentException
    {
        public SlopeException(string message) : base(message) { }

        public SlopeException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// A go-to or loop that breaks the loop rules.
    /// </summary>
    public class LoopException : ArgumentException
    {
        public LoopException(string message) : base(message) { }

        public LoopException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// A step shorter than the minimum duration.
    /// </summary>
    public class MinStepDurationException : ArgumentException
    {
        public MinStepDurationException(string message) : base(message) { }

        public MinStepDurationException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// More steps than a method may hold.
    /// </summary>
    public class MaxStepsException : InvalidOperationException
    {
        public MaxStepsException(string message) : base(message) { }

        public MaxStepsException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// The expanded step graph holds more steps than allowed.
    /// </summary>
    public class StepGraphMaxStepsException : InvalidOperationException
    {
        public StepGraphMaxStepsException(string message) : base(message) { }

        public StepGraphMaxStepsException(string message, Exception inner) : base(message, inner) { }
    }
}
