/*
 * Three-state setting for child-directed ad treatment: unspecified, yes or no.
 */
namespace EasyMobile
{
    public enum AdChildDirectedTreatment
    {
        Unspecified,
        Yes,
        No
    }
}
