// Starts the game in the Menu scene and reads commands, one a line, from standard input.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Debug.isDebugBuild = Array.IndexOf(args, "--debug") >= 0;
            Host.Start();
            Console.Write(Host.Show());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                if (line.Trim() != "") Console.Write(Host.Execute(line));
        }
    }
}
