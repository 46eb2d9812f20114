using System.Collections.Generic;

namespace Common.Utilities.Collections
{
  /// <summary>
  /// Implements static convenience methods for comparing one or more collections.
  /// </summary>
  public static class CollectionComparer
  {
    /// <summary>
    /// Determines whether a collection contains a given item, using an equality comparer.
    /// </summary>
    public static bool Contains< T >( ICollection< T > collection, T t, IEqualityComparer< T > comparer )
    {
      // An empty collection gives false.
      bool found = false;
      foreach ( T u in collection )
      {
        if ( comparer.Equals( t, u ) )
        {
          found = true;
          break;
        }
      }
      return found;
    }

    /// <summary>
    /// Determines whether a collection is a subset of another, using an equality comparer.
    /// </summary>
    public static bool IsSubsetOf< T >( ICollection< T > subset, ICollection< T > superset, IEqualityComparer< T > comparer )
    {
      // An empty subset gives true, since no item can be missing.
      bool isSubset = true;
      foreach ( T t in subset )
      {
        if ( !Contains( superset, t, comparer ) )
        {
          isSubset = false;
          break;
        }
      }
      return isSubset;
    }

    /// <summary>
    /// Determines whether two collections contain the same elements, using an equality comparer.
    /// </summary>
    public static bool ContainsSameElements< T >( ICollection< T > collection1, ICollection< T > collection2, IEqualityComparer< T > comparer )
    {
      // Duplicates are ignored: {a, a, b} and {a, b} count as the same elements, because only
      // membership is checked.
      return IsSubsetOf( collection1, collection2, comparer ) &&
        IsSubsetOf( collection2, collection1, comparer );
    }
  }
}
