using System;
using System.Collections.Generic;
using MECore.ImportExport;

namespace MECore.Steps
{
  /// <summary>
  /// Shall help people identify the step type (don't use reflection)
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="eventArgs"></param>
  /// <returns></returns>
  public delegate Step GoToHandle(Step sender, GTNEventArgs eventArgs);

  /// <summary>
  /// Marker interface for PCR execution steps
  /// </summary>
  interface IStep : IStepXML
  {
    /// <summary>
    /// Step number
    /// </summary>
    byte Number { get; }
    /// <summary>
    /// Step plateau. Should be always set. Getter should never return null.
    /// </summary>
    Plateau PrePlateau { get; }

    /// <summary>
    /// Step plateau
    /// </summary>
    Plateau Plateau { get; set; }
    
    /// <summary>
    /// Takes the plateau of the step before, so each step can draw its ramp from it.
    /// </summary>
    void FixPrePlateaus(Plateau prePlateau);
    
    /// <summary>
    /// The time needed for sampling have defined time (including slope)
    /// </summary>
    /// <returns></returns>
    TimeSpan GetDuration();
    /// <summary>
    /// Gets the time needed for sampling to have defined time
    /// </summary>
    /// <returns></returns>
    Double GetSlopeTime();
    /// <summary>
    /// Gets the points which define chart
    /// </summary>
    /// <returns></returns>
    IEnumerable<Shape> GetStepShape();
    /// <summary>
    /// How many "normal" steps are counted as full execution count of this step
    /// </summary>
    /// <returns>1 by default, more if looped</returns>
    int StepCount();
    /// <summary>
    /// Get "normal" steps. Without and of course with loop
    /// </summary>
    /// <returns></returns>
    IEnumerable<Step> GetSteps();
    /// <summary>
    /// Returns step number with loop correction
    /// </summary>
    /// <returns></returns>
    byte GetStepNumber();

    /// <summary>
    /// Returns step number with loop correction
    /// </summary>
    /// <returns></returns>
    byte GetLoopingStepNumber();


    /// <summary>
    /// Indicates the property change event (In order to update step view)
    /// </summary>
    event EventHandler<PropertyValueChangedEventArgs> OnPropertyValueChanged;


    /// <summary>
    /// Links the two ends of a loop; null where a step is not part of a loop.
    /// </summary>
    IStep LoopSourceStep { get; set; }

    IStep LoopTargetStep { get; set; }

    /// <summary>
    /// Provides a way to tag steps by text - for example Denaturation / Annealing / Elongation
    /// </summary>
    string Tag { get; set; }

  }
}
