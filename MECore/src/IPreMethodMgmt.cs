using System;

namespace MECore
{
  /// <summary>
  /// Event handler for pre-method changed
  /// </summary>
  /// <param name="sender"></param>
  public delegate void OnPreMethodChangedHandler(IPreMethodMgmt sender);

  /// <summary>
  /// Allows to configure pre-method
  /// </summary>
  public interface IPreMethodMgmt : IPreMethodMeta
  {
    /// <summary>
    /// Called whenever anything changes
    /// </summary>
    event OnPreMethodChangedHandler OnChanged;

    /// <summary>
    /// Hides the Name of IPreMethodMeta; both stay read-only.
    /// </summary>
    new string Name { get; }

    /// <summary>
    /// Chart series for block and lid temperatures; the 2-suffixed lists are a second series of
    /// each.
    /// </summary>
    NotifyList<ChartPoint> ChartMount { get; }

    NotifyList<ChartPoint> ChartMount2 { get; }

    NotifyList<ChartPoint> ChartLid { get; }

    NotifyList<ChartPoint> ChartLid2 { get; }

    TimeSpan PreMethodDuration { get; }
  }
}
