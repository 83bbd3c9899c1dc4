/*
 * Names only the value 1, as Published; no other status values are defined.
 */
namespace ModelLayer.DatabaseModels.Enum
{
    // PressRelease.status
    public enum PressReleaseStatus
    {
        Published = 1
    }
}
