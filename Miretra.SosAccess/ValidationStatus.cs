/*
 * Outcome recorded for one checked element: Ok, or which check failed.
 */
namespace Miretra.SosAccess
{
  public enum ValidationStatus
  {
    Ok,
    TooShort,
    TooLong,
    Missing,
    PatternMismatch
  }
}
