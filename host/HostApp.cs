// Boots the game: registers every scene and prefab builder (once; BossSkills has none: BattleScene uses it), gives the game a fresh start (engine, game statics) and loads the first scene.
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class HostApp
{
	static bool s_registered, s_booted;

	public static void Boot(string firstScene)
	{
		if (!s_registered)
		{
			s_registered = true;
			MapScene.Register();
			BattleScene.Register();
		}
		var types = typeof(GameInstance).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
			.OrderBy(t => t == typeof(GameInstance)).ToList();
		// A later boot first lets every class initializer run once, so re-running them below is never repeated by the runtime.
		if (s_booted) types.ForEach(t => RuntimeHelpers.RunClassConstructor(t.TypeHandle));
		EngineHost.Reset();
		if (s_booted)
			foreach (var t in types)
			{
				foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
				if (t.TypeInitializer != null) Rerun(t.TypeInitializer);
			}
		s_booted = true;
		Commands.Quit = false;
		EngineHost.LoadFirstScene(firstScene);
		EngineHost.RunFrame();
	}

	// Runs a class initializer again (reflection's Invoke would not: the runtime runs one only once).
	static void Rerun(ConstructorInfo cctor)
	{
		var method = new DynamicMethod("rerun", null, null, cctor.Module, true);
		var il = method.GetILGenerator();
		il.Emit(OpCodes.Call, cctor);
		il.Emit(OpCodes.Ret);
		method.Invoke(null, null);
	}
}
