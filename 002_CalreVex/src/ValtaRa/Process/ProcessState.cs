/*
 * Process states in order: CREATED 0, STARTED 1, TERMINATED 2, CANCELLED 3.
 */
namespace ValtaRa.Process
{
    public enum ProcessState
    {
        CREATED,
        STARTED,
        TERMINATED,
        CANCELLED,
    }
}
