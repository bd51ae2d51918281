/*
 * Entry point: runs the game, disposing it on exit, and writes the message of any exception to the
 * console.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra
{
	internal static class Program
	{
		private static void Main(string[] args)
		{
			
			try
			{
				using (Game1 g = new Game1())
				{
					g.Run();
				}
			}
			catch (Exception e)
			{
				Console.Write(e.Message);
			}
		}
		
	}
}
