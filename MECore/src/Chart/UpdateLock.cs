/*
 * Holds one private object that users of a shared instance lock on.
 */
using System.Threading;

namespace MECore.Chart
{
  public class UpdateLock
  {
    readonly object _lock = new object();
    public object Lock { get { return _lock;} }
  }
}
