// Stand-in for the run's prefab files (what Unity's prefab assets hold and no code sets): the tag and
// trigger collider by which the runner meets each object, on the prefab's root or, where the code reads
// the script from `col.transform.parent`, on a child; and, where the code tests whether a script is
// there (`col.GetComponent<CatControl>() != null`), the game's scripts the object carries.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

static class RunPrefabs
{
	static readonly Assembly game = Assembly.Load("Assembly-CSharp");

	// prefab paths (comma list) → tag, collider on a child, scripts carried (null: any, as a placeholder)
	static readonly (string st_Paths, string st_Tag, bool bl_Child, string st_Scripts)[] rows =
	{
		("Users/User", "User", false, null), ("Users/Colleague", "Colleague", false, null),
		("People/Man,People/Woman,People/Runner,People/Drunk,People/Bycircle,People/Slime,People/WelshCorgi,People/Giraffe,People/Elephant,People/Bulldozer", "People", false, null),
		("People/Angel", "Angel", false, null),
		("Monsters/Hentai,Monsters/Skater,Monsters/Mosquito,Monsters/Mosquito2", "Monster", false, null),
		("Items/TimeMachine", "TimeMachine", false, null), ("Items/GoldGoblin", "GoldGoblin", false, null),
		("Items/RandomBox", "RandomBox", true, null), ("Items/GetItem", "GetItem", true, null), ("Items/Bonus", "Bonus", true, null),
		("Items/Money", "Money", true, null), ("Items/Tunnel", "Tunnel", true, null), ("Items/Pigeon", "Pigeon", true, null),
		("Items/Manhole,Items/BonusManhole,Obstacles/AngelManhole1,Obstacles/AngelManhole2,Obstacles/AngelManhole3", "Manhole", true, null),
		("Obstacles/FallingRock", "FallingRock", false, null),
		("Obstacles/ConstructionObstacle", "Obstacle", false, "ConstructionObstacleControl"), ("Obstacles/Column", "Obstacle", false, ""),
		("Obstacles/AngelObstacle1,Obstacles/AngelObstacle2", "Obstacle", false, "AngelObstacleControl"),
		("Bosses/Turtle,Bosses/Beelzebub,Bosses/Poseidon,Bosses/Guardian,Bosses/Dragon,Bosses/Domperignon,Bosses/AngelTurtle,Bosses/AngelGuardian,Bosses/AngelBeelzebub", "Boss", false, null),
		("Projectiles/ProjectileFireBall,Projectiles/PoseidonProjectile,Projectiles/DomperignonProjectile,Projectiles/GuardianProjectile", "Projectile", false, "ProjectileControl"),
	};

	// Called on each fresh start, after the engine's asset cache is emptied.
	public static void Fill()
	{
		foreach (var row in rows)
			foreach (string st_Path in row.st_Paths.Split(','))
			{
				GameObject g = (GameObject)Resources.Load("Prefabs/" + st_Path);
				Meet(g, row.st_Tag, row.bl_Child);
				if (row.st_Scripts != null) Runtime.Carries(g, Scripts(row.st_Scripts));
			}
		// The cat jumps out of its bush: CatObstacleControl on the first child moves tf_Cat, the one met.
		GameObject go_Cat = ((GameObject)Resources.Load("Prefabs/Obstacles/CatObstacle")).transform.GetChild(0).GetComponent<CatObstacleControl>().tf_Cat.gameObject;
		Meet(go_Cat, "Obstacle", false);
		Runtime.Carries(go_Cat, typeof(CatControl));
	}

	// Scene objects the run's scripts find by name: the bosses' projectiles go under "Projectiles".
	public static void SceneRoots(string st_Scene)
	{
		if (st_Scene == "GoToWork") Runtime.MakePlaceholder("Projectiles");
	}

	static void Meet(GameObject g, string st_Tag, bool bl_Child)
	{
		// the first child (the prefab's picture, as the code's GetChild(0) has it) carries the collider
		GameObject c = bl_Child ? g.transform.GetChild(0).gameObject : g;
		c.tag = st_Tag;
		c.AddComponent<BoxCollider>();
	}

	static Type[] Scripts(string st_List) { return st_List.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => game.GetType(s)).ToArray(); }
}
