// Stand-in for the run's prefab files (what Unity's prefab assets hold and no code sets): the tag and
// trigger collider by which the runner meets each object — on the prefab's root, on its first child
// where the code reads the script from `col.transform.parent`, or on the object a script's field names
// (a rock's go_Collider, shown when it lands) — and, where the code tests whether a script is there
// (`col.GetComponent<CatControl>() != null`), the game's scripts the object carries.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

static class RunPrefabs
{
	static readonly Assembly game = Assembly.Load("Assembly-CSharp");

	// prefab paths (comma list) → tag; where the collider sits ("" root, "0" first child, "[0/]Script.field");
	// scripts the object carries (null: any, as a placeholder)
	static readonly (string st_Paths, string st_Tag, string st_Where, string st_Scripts)[] rows =
	{
		("Users/User", "User", "", null), ("Users/Colleague", "Colleague", "", null),
		("People/Man,People/Woman,People/Runner,People/Drunk,People/Bycircle,People/Slime,People/WelshCorgi,People/Giraffe,People/Elephant,People/Bulldozer", "People", "", null),
		("People/Angel", "Angel", "", null),
		("Monsters/Hentai,Monsters/Skater,Monsters/Mosquito,Monsters/Mosquito2", "Monster", "", null),
		("Items/TimeMachine", "TimeMachine", "", null), ("Items/GoldGoblin", "GoldGoblin", "", null),
		("Items/RandomBox", "RandomBox", "0", null), ("Items/GetItem", "GetItem", "0", null), ("Items/Bonus", "Bonus", "0", null),
		("Items/Money", "Money", "0", null), ("Items/Tunnel", "Tunnel", "0", null), ("Items/Pigeon", "Pigeon", "0", null),
		("Items/Manhole,Items/BonusManhole,Obstacles/AngelManhole1,Obstacles/AngelManhole2,Obstacles/AngelManhole3", "Manhole", "0", null),
		("Obstacles/FallingRock", "FallingRock", "FallingRockControl.go_Collider", null),
		("Obstacles/ConstructionObstacle", "Obstacle", "", "ConstructionObstacleControl"), ("Obstacles/Column", "Obstacle", "", ""),
		("Obstacles/CatObstacle", "Obstacle", "0/CatObstacleControl.tf_Cat", "CatControl"),
		("Obstacles/AngelObstacle1,Obstacles/AngelObstacle2", "Obstacle", "", "AngelObstacleControl"),
		("Bosses/Turtle,Bosses/Beelzebub,Bosses/Poseidon,Bosses/Guardian,Bosses/Dragon,Bosses/Domperignon,Bosses/AngelTurtle,Bosses/AngelGuardian,Bosses/AngelBeelzebub", "Boss", "", null),
		// the runner's fire ball (its own trigger knocks people and monsters); of the bosses' attacks only the angel
		// guardian's moving shot, which goes away by itself: the others end by their clip's event (Remove), which
		// does not run here, and would stay on the road for good
		("Projectiles/ProjectileFireBall", "Projectile", "", "ProjectileControl"),
		("Projectiles/GuardianProjectile2", "BossBigAttack", "", "GuardianProjectile2Control"),
	};

	// Called on each fresh start, after the engine's asset cache is emptied.
	public static void Fill()
	{
		foreach (var row in rows)
			foreach (string st_Path in row.st_Paths.Split(','))
			{
				GameObject c = At((GameObject)Resources.Load("Prefabs/" + st_Path), row.st_Where);
				c.tag = row.st_Tag;
				c.AddComponent<BoxCollider>();
				if (row.st_Scripts != null) Runtime.Carries(c, row.st_Scripts.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => game.GetType(s)).ToArray());
			}
	}

	// Scene objects the run's scripts find by name: the bosses' projectiles go under "Projectiles".
	public static void SceneRoots(string st_Scene)
	{
		if (st_Scene == "GoToWork") Runtime.MakePlaceholder("Projectiles");
	}

	static GameObject At(GameObject g, string st_Where)
	{
		if (st_Where.StartsWith("0"))
		{
			g = g.transform.GetChild(0).gameObject;
			st_Where = st_Where.TrimStart('0', '/');
		}
		if (st_Where == "") return g;
		string[] st = st_Where.Split('.');
		object o = game.GetType(st[0]).GetField(st[1]).GetValue(g.GetComponent(game.GetType(st[0])));
		return o is Component ? ((Component)o).gameObject : (GameObject)o;
	}
}
