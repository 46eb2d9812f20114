using System.ComponentModel;

namespace Common.Utilities.Gui
{
  /// <summary>
  /// Lets a designer pick one of the actions in the container for the AttachedAction property.
  /// </summary>
  public class ActionConverter : ReferenceConverter
  {
    public ActionConverter() : base( typeof( Action ) ) { }
  }
}
