/*
 * Pairs a parameterless action with an integer count; the constructor sets both, and either can be
 * reassigned afterward.
 */
using System;
namespace Linq2Crm
{
    public class CountedActionCallback
    {
        public Action Callback { get; set; }
        public int RequestLenght { get; set; }
        public CountedActionCallback(Action callback,int requestLenght)
        {
            Callback = callback;
            RequestLenght = requestLenght;
        }
    }
}
