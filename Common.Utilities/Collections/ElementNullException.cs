using System;
using System.Runtime.Serialization;

namespace Common.Utilities.Collections
{
  /// <summary>
  /// The exception that is thrown when trying to add null in a special
  /// collection that does not support nulls.
  /// </summary>
  [ Serializable ]
  public class ElementNullException : Exception
  {
    #region Construction

    /// <summary>
    /// This constructor is needed so the exception can be deserialized, for example across
    /// application domains.
    /// </summary>
    protected ElementNullException( SerializationInfo info, StreamingContext context )
      : base( info, context )
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementNullException"/> class.
    /// </summary>
    public ElementNullException()
      : base( "Cannot add null to the collection.")
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementNullException"/> class with a specified error message.
    /// </summary>
    public ElementNullException( string message )
      : base( message )
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementNullException"/> class with a specified error message and
    /// a reference to the inner exception that is the cause of this exception.
    /// </summary>
    public ElementNullException( string message, Exception inner )
      : base( message, inner )
    {
    }

    #endregion
  }
}
