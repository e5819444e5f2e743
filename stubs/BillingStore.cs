// Stand-in for the app store's billing service: it answers every purchase unpaid. Only a test's own
// call may make it answer paid (the flag is visible to the tests' assembly alone).
using System;

public static class BillingStore
{
    internal static bool answerPaid;

    public static bool Purchase(string productId)
    {
        Console.WriteLine("Billing: " + productId + (answerPaid ? " paid" : " unpaid"));
        return answerPaid;
    }
}
