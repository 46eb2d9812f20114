using System;
using System.Runtime.Serialization;

namespace Common.Utilities.Settings
{
  /// <summary>
  /// The exception that is thrown when a configuration cannot be read, saved or accessed.
  /// </summary>
  [ Serializable ]
  public class SettingsException : Exception
  {
    protected SettingsException( SerializationInfo info, StreamingContext context )
      : base( info, context )
    {
    }

    public SettingsException( string message )
      : base( message )
    {
    }
  }
}
