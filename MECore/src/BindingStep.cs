using System.Linq;
using MECore.Steps;

namespace MECore
{
    /// <summary>
    /// One row of the editor's step grid; the grid makes its columns from these properties, in
    /// this order. A row made with the parameterless constructor is not committed: it holds the
    /// typed values until the editor hands them to the method. A committed row reads and writes
    /// its step, so the core's checks and exceptions apply to each edit.
    /// </summary>
    public class BindingStep
    {
        private readonly Step _step;
        private readonly bool _isExpert;
        private double? _slope;
        private double? _plateauTemperature;
        private double? _plateauTime;
        private double? _overShootSlope1;
        private double? _overShootTemperature;
        private double? _overShootTime;
        private double? _overShootSlope2;
        private byte _goToNumber;
        private byte _loopNumber;
        private int _pidNumber = 1;
        private byte _lidTemp;

        public BindingStep()
        {
        }

        /// <summary>
        /// An expert row shows its step read-only.
        /// </summary>
        public BindingStep(Step step, bool isExpert)
        {
            _step = step;
            _isExpert = isExpert;
        }

        /// <summary>
        /// True when the row stands for a step of the method.
        /// </summary>
        public bool IsCommit()
        {
            return _step != null;
        }

        private bool IsEditable
        {
            get { return _step != null && !_isExpert; }
        }

        /// <summary>
        /// The number of the step's first run in the method, as go-to numbers count: a cooling V
        /// step split by temperature band runs as several steps.
        /// </summary>
        public byte? Number
        {
            get { return _step?.GetSteps().First().Number; }
        }

        public double? Slope
        {
            get { return _step != null ? _step.Slope : _slope; }
            set
            {
                if (_step == null)
                    _slope = value;
                else if (IsEditable && value.HasValue)
                    _step.Slope = value.Value;
            }
        }

        public double? PlateauTemperature
        {
            get { return _step != null ? _step.PlateauTemperature : _plateauTemperature; }
            set
            {
                if (_step == null)
                    _plateauTemperature = value;
                else if (IsEditable && value.HasValue)
                    _step.Plateau.Temperature = value.Value;
            }
        }

        public double? PlateauTime
        {
            get { return _step != null ? _step.PlateauTime : _plateauTime; }
            set
            {
                if (_step == null)
                    _plateauTime = value;
                else if (IsEditable && value.HasValue)
                    _step.PlateauTime = value.Value;
            }
        }

        public double? OverShootSlope1
        {
            get { return _step != null ? _step.OverShootSlope1 : _overShootSlope1; }
            set
            {
                if (_step == null)
                    _overShootSlope1 = value;
                else if (IsEditable && value.HasValue)
                    _step.OverShootSlope1 = value.Value;
            }
        }

        public double? OverShootTemperature
        {
            get { return _step != null ? _step.OverShootTemperature : _overShootTemperature; }
            set
            {
                if (_step == null)
                    _overShootTemperature = value;
                else if (IsEditable && value.HasValue)
                    _step.OverShootTemperature = value.Value;
            }
        }

        public double? OverShootTime
        {
            get { return _step != null ? _step.OverShootTime : _overShootTime; }
            set
            {
                if (_step == null)
                    _overShootTime = value;
                else if (IsEditable && value.HasValue)
                    _step.OverShootTime = value.Value;
            }
        }

        public double? OverShootSlope2
        {
            get { return _step != null ? _step.OverShootSlope2 : _overShootSlope2; }
            set
            {
                if (_step == null)
                    _overShootSlope2 = value;
                else if (IsEditable && value.HasValue)
                    _step.OverShootSlope2 = value.Value;
            }
        }

        public byte GoToNumber
        {
            get { return _step != null ? _step.GoToNumber : _goToNumber; }
            set
            {
                if (_step == null)
                    _goToNumber = value;
                else if (IsEditable)
                    _step.GoToNumber = value;
            }
        }

        public byte LoopNumber
        {
            get { return _step != null ? _step.LoopNumber : _loopNumber; }
            set
            {
                if (_step == null)
                    _loopNumber = value;
                else if (IsEditable)
                    _step.LoopNumber = value;
            }
        }

        public int PIDNumber
        {
            get { return _step != null ? _step.PIDNumber : _pidNumber; }
            set
            {
                if (_step == null)
                    _pidNumber = value;
                else if (IsEditable)
                    _step.PIDNumber = value;
            }
        }

        public byte LidTemp
        {
            get { return _step != null ? _step.LidTemp : _lidTemp; }
            set
            {
                if (_step == null)
                    _lidTemp = value;
                else if (IsEditable)
                    _step.LidTemp = value;
            }
        }
    }
}
