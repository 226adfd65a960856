using System;

namespace DocumentIssueParser
{
    class Program
    {
        static void Main(string[] args)
        {
            Core c = new Core();
            c.Run();
            Console.ReadKey();
        }
    }
}
