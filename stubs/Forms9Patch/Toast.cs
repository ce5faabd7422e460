// Stand-in for Forms9Patch's Toast (the package is not served): the toast is shown as a line on
// the stand-in phone's text screen.
using System;

namespace Forms9Patch
{
    public class Toast : IDisposable
    {
        public static Toast Create(string title, string text)
        {
            Console.WriteLine("[Toast] " + title + ": " + text);
            return new Toast();
        }

        public void Dispose()
        {
        }
    }
}
