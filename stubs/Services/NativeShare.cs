// Stand-in for the phone's native share sheet, written for this project's calls only.
using System;

namespace Services
{
    public static class NativeShare
    {
        public static void Share(string text)
        {
            Console.WriteLine("[Share] {0}", text);
        }
    }
}
