// Stand-in for the TestFlight SDK binding (TestFlightUnity). The beta-testing service is not rebuilt: calls are no-ops.
public static class TestFlightUnity
{
    public static void TakeOff(string applicationToken)
    {
    }

    public static void PassCheckpoint(string checkpointName)
    {
    }
}
