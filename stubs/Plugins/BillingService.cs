// Stand-in for the app store's billing service. There is no store behind it: every purchase is
// answered unpaid, and only a test's own call to AnswerPaidInTests can change that answer.
using System;
using UnityEngine;

namespace Billing
{
    public static class BillingService
    {
        static bool _answerPaid;

        public static void AnswerPaidInTests(bool paid)
        {
            _answerPaid = paid;
        }

        public static void Purchase(string productId, Action<bool> onAnswer)
        {
            Debug.Log(string.Format("billing: purchase of '{0}' answered {1}", productId, _answerPaid ? "paid" : "unpaid"));
            onAnswer(_answerPaid);
        }
    }
}
