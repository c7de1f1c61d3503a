using System;
using UnityEngine;

//Старт: грузит сцену по имени (или стартовую) и читает команды со стандартного ввода
public static class Program {
	public static void Main(string[] args) {
		string cScene = args.Length > 0 ? args[0] : GV.cStartScene;
		Host.Start(cScene);
		Console.WriteLine("scene " + cScene + " (commands: press, axis, key, type, click, drag, wait, look, quit)");
		string cLine;
		while ((cLine = Console.ReadLine()) != null) {
			cLine = cLine.Trim();
			if (cLine == string.Empty || cLine.StartsWith("#")) continue;
			if (cLine == "quit") break;
			Console.WriteLine(Host.Execute(cLine));
			if (Engine.QuitRequested) break;
		}
	}
}
