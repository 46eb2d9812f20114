/*
 * Lets a caller ask an alarm action for its type code; AlarmAction returns its Type string.
 */
namespace Miretra.SosAccess
{
  public interface IAlarmAction
  {
    string GetTypeId();
  }
}
