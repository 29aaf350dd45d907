using System;
using System.ComponentModel;

namespace MECore
{
  /// <summary>
  /// Event handler for method changed
  /// </summary>
  /// <param name="sender"></param>
  public delegate void OnMethodChangedHandler(IMethodMgmt sender);

	/// <summary>
	/// Access to Method GUI relevant properties
	/// </summary>
  public interface IMethodMeta
  {
    /// <summary>
    /// Readonly name (Clone/Copy renames accordingly)
    /// </summary>
    string Name { get; }
		/// <summary>
		/// Creator
		/// </summary>
    string Creator { get; set; }
		/// <summary>
		/// Description
		/// </summary>
    string Description { get; set; }
		/// <summary>
		/// Date Time created
		/// </summary>
    DateTime DateTime { get; set; }
		/// <summary>
		/// Variant
		/// </summary>
    Variant Variant { get; set; }
		/// <summary>
		/// Plate Type
		/// </summary>
    Plate PlateType { get; set; }
		/// <summary>
		/// Fluid Quantity
		/// </summary>
    Fluid FluidQuantity { get; set; }
		/// <summary>
		/// ReadOnly. Will return true if there is any deltaT per second slope.
		/// </summary>
    bool MaxHeatingCoolingSlope { get; }
		/// <summary>
		/// ReadOnly. Mode (normal / expert)
		/// </summary>
    Mode EditorMode { get; }
		/// <summary>
		/// Post Heating
		/// </summary>
    bool PostHeating { get; set; }

    /// <summary>
    /// Start Temperature
    /// </summary>
    StartTemperature StartTemperature { get; }

    /// <summary>
    /// Start Lid Temperature
    /// </summary>
    byte StartLidTemperature { get; set; }

		/// <summary>
		/// Extension
		/// </summary>
    System.Xml.Linq.XElement Extension { get; }
  }

  /// <summary>
  /// Allows to configure and run method
  /// </summary>
  public interface IMethodMgmt : IMethodMeta,IDisposable
  {
    /// <summary>
    /// Called whenever anything changes
    /// </summary>
    event OnMethodChangedHandler OnChanged;

    /// <summary>
    /// Copies the whole method under a new name, since Name cannot be set.
    /// </summary>
    IMethodMgmt DeepCopy(string newName);

    /// <summary>
    /// Append VStep
    /// </summary>
    /// <param name="plateauTemperature"></param>
    /// <param name="plateauTime"></param>
    /// <param name="goTo">Step is looped until goTo-th plateau</param>
    /// <param name="loop">Loop counter. There will be (loop+1)X targeted</param>
    /// <returns>Index of inserted step</returns>
    byte AddVStep(double plateauTemperature, double plateauTime, byte goTo, byte loop);
   /// <summary>
    /// Append V-type Step
    /// </summary>
    /// <param name="plateauTemperature"></param>
    /// <param name="plateauTime"></param>
    /// <param name="goTo"></param>
    /// <param name="loop"></param>
    /// <param name="pidNumber"></param>
    /// <param name="lidTemperature"></param>
    /// <returns>Index of inserted step</returns>
   byte AddVStep(double plateauTemperature, double plateauTime, byte goTo, byte loop, int pidNumber, byte lidTemperature);
    /// <summary>
    /// Insert V-type Step
    /// </summary>
    /// <param name="stepIdx"></param>
    /// <param name="plateauTemperature"></param>
    /// <param name="plateauTime"></param>
    /// <param name="goTo"></param>
    /// <param name="loop"></param>
    void InsertVStep(int stepIdx, double plateauTemperature, double plateauTime, byte goTo, byte loop);
    /// <summary>
    /// Insert V-type Step
    /// </summary>
    /// <param name="stepIdx"></param>
    /// <param name="plateauTemperature"></param>
    /// <param name="plateauTime"></param>
    /// <param name="goTo"></param>
    /// <param name="loop"></param>
    /// <param name="pidNumber"></param>
    /// <param name="lidTemperature"></param>
    void InsertVStep(int stepIdx, double plateauTemperature, double plateauTime, byte goTo, byte loop, int pidNumber, byte lidTemperature);
    /// <summary>
    /// Append M-type Step
    /// </summary>
    /// <param name="plateauTemperature"></param>
    /// <param name="plateauTime"></param>
    /// <param name="slope"></param>
    /// <param name="goTo"></param>
    /// <param name="loop"></param>
    void AddMStep(double plateauTemperature, double plateauTime, double slope, byte goTo, byte loop);
    /// <summary>
    /// Append M-type Step
    /// </summary>
    /// <param name="plateauTemperature"></param>
    /// <param name="plateauTime"></param>
    /// <param name="slope"></param>
    /// <param name="goTo"></param>
    /// <param name="loop"></param>
    /// <param name="pidNumber"></param>
    /// <param name="lidTemperature"></param>
    void AddMStep(double plateauTemperature, double plateauTime, double slope, byte goTo, byte loop, int pidNumber, byte lidTemperature);
    /// <summary>
    /// Insert M-type Step
    /// </summary>
    /// <param name="stepIdx"></param>
    /// <param name="plateauTemperature"></param>
    /// <param name="plateauTime"></param>
    /// <param name="slope"></param>
    /// <param name="goTo"></param>
    /// <param name="loop"></param>
    void InsertMStep(int stepIdx, double plateauTemperature, double plateauTime, double slope, byte goTo, byte loop);
    /// <summary>
    /// Insert M-type Step
    /// </summary>
    /// <param name="stepIdx"></param>
    /// <param name="plateauTemperature"></param>
    /// <param name="plateauTime"></param>
    /// <param name="slope"></param>
    /// <param name="goTo"></param>
    /// <param name="loop"></param>
    /// <param name="pidNumber"></param>
    /// <param name="lidTemperature"></param>
    void InsertMStep(int stepIdx, double plateauTemperature, double plateauTime, double slope, byte goTo, byte loop, int pidNumber, byte lidTemperature);
    /// <summary>
    /// Append E-type Step
    /// </summary>
    /// <param name="plateauTemperature"></param>
    /// <param name="plateauTime"></param>
    /// <param name="slope"></param>
    /// <param name="overshootSlope1"></param>
    /// <param name="overshootTemperature"></param>
    /// <param name="overshootTime"></param>
    /// <param name="overshootSlope2"></param>
    /// <param name="pidNumber"></param>
    /// <param name="lidTemperature"></param>
    void AddEStep(double plateauTemperature, double plateauTime, double slope, double overshootSlope1, double overshootTemperature, double overshootTime, double overshootSlope2, int pidNumber, byte lidTemperature);
    /// <summary>
    /// Insert E-type Step
    /// </summary>
    /// <param name="plateauTemperature"></param>
    /// <param name="plateauTime"></param>
    /// <param name="slope"></param>
    /// <param name="overshootSlope1"></param>
    /// <param name="overshootTemperature"></param>
    /// <param name="overshootTime"></param>
    /// <param name="overshootSlope2"></param>
    /// <param name="pidNumber"></param>
    /// <param name="lidTemperature"></param>
    void InsertEStep(int stepIdx, double plateauTemperature, double plateauTime, double slope, double overshootSlope1, double overshootTemperature, double overshootTime, double overshootSlope2, int pidNumber, byte lidTemperature);
    /// <summary>
    /// Remove step
    /// </summary>
    /// <param name="stepIdx"></param>
    void RemoveStep(int stepIdx);
   /// <summary>
    /// Number of steps in execution queue
    /// </summary>
    int TotalStepsCount { get; }

		/// <summary>
		/// Remove all steps
		/// </summary>
		void Clear();

    /// <summary>
    /// Set step tag
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="value"></param>
    void SetStepTag(byte idx, string value);
    #region Charting
    /// <summary>
    /// Get all chart points representing steps
    /// </summary>
    NotifyList<ChartPoint> ChartVSteps { get; }
    /// <summary>
    /// Get all chart points representing post method
    /// </summary>
    NotifyList<ChartPoint> ChartMethodPost { get; }
    /// <summary>
    /// Get all chart points representing steps overshoots projected to Real temperature chart
    /// </summary>
    NotifyList<ChartPoint> ChartRSteps { get; }
    /// <summary>
    /// Get all chart points representing steps overshoots projected to Overshoot-Real temperature chart
    /// </summary>
    NotifyList<ChartPoint> ChartOSRSteps { get; }
    /// <summary>
    /// Get chart points of lid temperature along steps
    /// </summary>
    NotifyList<ChartPoint> ChartLid { get; }
    /// <summary>
    /// Get chart points of lid temperature during post method
    /// </summary>
    NotifyList<ChartPoint> ChartLidPost { get; }
    #endregion
    #region Editing helpers
    /// <summary>
    /// Get servicing list for method editing
    /// </summary>
    /// <returns></returns>
    BindingList<BindingStep> GetStepBindingList();
    /// <summary>
    /// Get step properties for editing step. Step 
    /// </summary>
    /// <param name="stepIdx"></param>
    /// <returns></returns>
    StepProperties GetStepProperties(int stepIdx);

    /// <summary>
    /// Set loop of step given by index
    /// </summary>
    /// <param name="stepIdx"></param>
    /// <param name="goTo">Goto property of step</param>
    /// <param name="loops">loops property of step</param>
    void SetLoop(int stepIdx, byte goTo, byte loops);
    /// <summary>
    /// Sets plateau temperature of step given by index
    /// </summary>
    /// <param name="stepIdx"></param>
    /// <param name="plateauTemperature"></param>
    void SetPlateauTemperature(int stepIdx, double plateauTemperature);
    /// <summary>
    /// Sets plateau time of step given by index
    /// </summary>
    /// <param name="stepIdx"></param>
    /// <param name="plateauTime">in seconds</param>
    void SetPlateauTime(int stepIdx, double plateauTime);
    /// <summary>
    /// Sets slope of step given by index
    /// </summary>
    /// <param name="stepIdx"></param>
    /// <param name="slope">in deltaT / second</param>
    void SetSlope(int stepIdx, double slope);
    #endregion
    /// <summary>
    /// Returns real clock prediction for method execution, including defined loops
    /// </summary>
    TimeSpan MethodDuration { get; }

    /// <summary>
    /// Editable list of PID entries bound to the editor grid.
    /// </summary>
    BindingList<PID_wrapper> PidBindingList { get; set; }
  }
}
