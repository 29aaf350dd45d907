using MECore.Steps;

namespace MECore.Methods
{
  /// <summary>
  /// Step helpers; a real index counts loop repeats, a sequential index does not.
  /// </summary>
  interface IMethodExtras
  {
    /// <summary>
    /// Returns true if next step is looped
    /// </summary>
    /// <param name="step"></param>
    /// <returns></returns>
    bool IsNextStepLooped(Step step);
    /// <summary>
    /// Get sequential number
    /// </summary>
    /// <param name="step"></param>
    /// <returns></returns>
    int GetStepIdx(Step step);
    /// <summary>
    /// Get real step index in looped series
    /// </summary>
    /// <param name="step"></param>
    /// <returns></returns>
    int GetRealStepIdx(Step step);    
    
    
  }
}
