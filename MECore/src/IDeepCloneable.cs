/*
 * Lets a type return an independent deep copy of itself as T.
 */
namespace MECore
{
  internal interface IDeepCloneable<T>
  {
    T DeepClone();
  }


}
