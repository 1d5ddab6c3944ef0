using System.Collections;
using UnityEngine;

/// <summary>
/// The game's fixed tables: enums whose numbers are server values or array indices, the
/// Resources paths of sprites, prefabs, animators and sounds, and the balance and text tables
/// the screens show. Character index -1 is the devil king everywhere; 0 and up are ChrSort.
/// </summary>
public static class Params
{
	#region Enums

	// 캐릭터 번호 (서버 it_ChrIdx). -1 은 마왕. 0부터 빈틈없이 이어져야 한다 (Enum.GetNames 로 순회).
	public enum ChrSort { Dracula = 0, HumanFriend = 1, Zombie = 2, Butler = 3, Domperignon = 4, Dragon = 5, Asmodeus = 6, RuleTheWorld = 7 }

	// 달리는 쪽: 0 은 마왕 (User 와 Devilking 은 같은 값), 나머지는 ChrSort + 1.
	public enum UserSort { User = 0, Devilking = 0, Dracula = 1, HumanFriend = 2, Zombie = 3, Butler = 4, Domperignon = 5, Dragon = 6, Asmodeus = 7, RuleTheWorld = 8 }

	// 상점 상품 번호 (서버 it_ShopIdx). 상점 목록 i 번째 줄 (i >= 3) 이 ShopSort (i - 3), 맨 위 세 줄이 10~12.
	public enum ShopSort
	{
		FatigueRecovery = 0, Reinforce = 1, MemoryInitialize = 2, TimeMachineTicket = 3, ComBoost = 4,
		ComMove = 5, PVETicket = 6, NameChange = 7, HouseBooster = 8, ADFreePass = 9,
		SoFar = 10, DevilkingRefuse = 11, SkinPiece = 12
	}

	// 마계석 환전 상품 (Purchaser 의 1000won ~ 50000won 순서). 이름은 코드에 나오지 않는다.
	public enum Exchange { DevilGold60 = 0, DevilGold210 = 1, DevilGold640 = 2, DevilGold1100 = 3, DevilGold2300 = 4 }

	public enum Device { Android = 0 }

	// 지역 번호 (서버 it_Area). 두 가지 철자가 같은 값을 쓴다.
	public enum Area
	{
		Asia = 0, Europe = 1, Afriga = 2, MiddleEast = 3, NorthAmerica = 4, SouthAmerica = 5, Oceania = 6,
		As = 0, Eu = 1, Af = 2, Crimea = 3, NAm = 4, SAm = 5, Ocean = 6
	}

	public enum ComAreaSort { Asia = 0, Europe = 1, Africa = 2, MiddleEast = 3, NorthAmerica = 4, SouthAmerica = 5, Oceania = 6 }

	// 서버 it_GameSort: 0 일반, 1 보스, 3 천족의 회사 (마왕군 이어달리기).
	// 일반 출근(0)은 코드에서 Normal, Dracula, Single, StageMode 로 불리며 모두 보스와 짝지어 비교된다.
	public enum GameSort { Normal = 0, Dracula = 0, Single = 0, StageMode = 0, Boss = 1, Versus = 2, AngelCom = 3, Angel = 3 }

	public enum RoadSort { Normal = 0, Country = 1 }

	// 서버 it_WeatherSort: 0 맑음 (이름 없음), 1 비, 2 바람.
	public enum WeatherSort { Rain = 1, Wind = 2 }

	// it_AngelObstacleWeightList 와 같은 순서.
	public enum AngelObstacleSort { Normal = 0, Manhole = 1, MiniFever = 2, Tunnel = 3, Pigeon = 4, Skill = 5, Fever = 6, None = 7 }

	public enum AngelSort { Angel1 }

	// Versus 는 0~3 을 모두 세운다.
	public enum Boss { Plant = 0, Beelzebub = 1, Poseidon = 2, Guardian = 3, Dragon = 4, Domperignon = 5, AngelTurtle = 6, AngelGuardian = 7, AngelBeelzebub = 8 }

	// st_MonsterPathList 순서. 3 은 지하철의 두 번째 괴물.
	public enum MonsterSort { Hentai = 0, Skater = 1, Mosquito = 2 }

	// 동물은 4부터 st_AnimalPathList 순서.
	public enum PeopleSort
	{
		NormalPeople = 0, Drunk = 1, Bycicle = 2, Bulldozer = 3, WelshCorgi = 4, Giraffe = 5, Elephant = 6,
		Runner = 7, Slime = 8, FemalePrincipal = 9, Man = 10, People = 11
	}

	public enum AreaSort { Normal, Hentai, RushHour }

	public enum Stage { Normal, NormalCity, SideWalk, FallingRock, SubWay, Construction, Zoo, School, StreetMarket, Man }

	// 기록되어 경쟁전 상대의 움직임으로 다시 재생되는 값.
	public enum MoveSort
	{
		MoveUp, MoveDown, Crash, BigCrash, BossHit, Stun, Fever, MiniFever, Fly, Pigeon, TunnelStart, TunnelClick, TunnelFinish,
		Skill0, Skill1, Skill2, Skill3, Skill4, Skill5, Skill6, Skill7, Skill8_0, Skill8_1, Skill9_0, Skill9_1
	}

	// 이름이 Animator 트리거 이름이다.
	public enum AnimatorTrigger { None, Run, Stop, Crash, Hit, Stun, Fever, Skill, SkillHit }

	public enum UnitState { Normal, Walk, Fever, Skill, Invincible, Stun }

	public enum ButtonActive { ActiveAll, ActiveMoveOnly, InactiveAll, HitRepeat, HitTiming }

	public enum CrashSort { None, Cat, Manhole, Rock }

	public enum ProjectileDirection { User, Enermy }

	public enum AudioClip
	{
		Main, Loading, Intro, Play, PlayOverTime, PVP, Boss, BossBeelzebub, BossGuardian, ButtonClick, Coin, CoinRain, CountDown,
		Crash, Fail, Fever, FeverActive, Fly, GageFill, GoToWorkClick, Hit, ItemGet, Jump, LevelUp, Purchase, ReinforceFail,
		ReinforceStart, ReinforceSuccess, Stune, Success, TimeMachineGet, TimeMachineUse, TimeUp, Walk
	}

	#endregion

	#region 달리기 배치

	// 라인 0~2 의 z (뒤쪽 라인일수록 크다)
	public static readonly float[] fl_ZPosList = { 0f, 1f, 2f };
	// 라인 표시기의 z 와 세로 크기. 불도저는 두 라인을 차지하므로 하나 더 있다.
	public static readonly float[] fl_IndicatorZposList = { -0.05f, 0.95f, 1.95f, 2.95f };
	public static readonly float[] fl_IndicatorScaleList = { 1f, 0.92f, 0.84f, 0.76f };
	// 공사판 장애물, 맨홀, 보스 투사체의 라인 z
	public static readonly float[] fl_ConstructionObstacleZPosList = { 0.05f, 1.05f, 2.05f };
	public static readonly float[] fl_CarSmallZPosList = { 2.5f, 3.1f };

	// 중력 20 에서 세로 속도 10 은 2.5, 12 는 3.6 높이까지 오른다.
	public static readonly Vector2 v2_PigeonSpeed = new Vector2(0f, 10f);
	public static readonly Vector2 v2_ManholeSpeed = new Vector2(0f, 12f);
	public static readonly float fl_PigeonMaxYPos = 2.5f;

	public static readonly Vector3 v3_ColliderInitialCenter = new Vector3(0f, 0.75f, 0f);
	public static readonly Vector3 v3_ColliderInitialSize = new Vector3(0.8f, 1.5f, 0.5f);
	public static readonly Vector3 v3_ColliderDevilkingTransformCenter = new Vector3(0f, 1.25f, 0f);
	public static readonly Vector3 v3_ColliderDevilkingTransformSize = new Vector3(1.6f, 2.5f, 0.5f);

	// AngelObstacleSort 순서의 가중치, 합 590
	public static readonly int[] it_AngelObstacleWeightList = { 300, 100, 60, 40, 40, 30, 20 };

	// 스킬 0~9 의 마나 (최대 1000)
	static readonly int[] it_SkillManaList = { 400, 300, 500, 400, 500, 400, 500, 500, 600, 500 };

	public static int getSkillMana(int it_SkillIdx)
	{
		return it_SkillManaList[it_SkillIdx];
	}

	#endregion

	#region 프리팹 경로

	public static readonly string st_ADsControl = "Prefabs/UIs/ADsControl";

	public static readonly string[] st_PeoplePathList = { "Prefabs/People/Man", "Prefabs/People/Woman", "Prefabs/People/Runner" };
	public static readonly string[] st_AnimalPathList = { "Prefabs/People/WelshCorgi", "Prefabs/People/Giraffe", "Prefabs/People/Elephant" };
	public static readonly string[] st_MonsterPathList = { "Prefabs/Monsters/Hentai", "Prefabs/Monsters/Skater", "Prefabs/Monsters/Mosquito", "Prefabs/Monsters/Mosquito2" };
	public static readonly string[] st_TreePathList = { "Prefabs/Foregrounds/Tree1", "Prefabs/Foregrounds/Tree2", "Prefabs/Foregrounds/Tree3" };
	public static readonly string[] st_CarPathList = { "Prefabs/Cars/Car1", "Prefabs/Cars/Car2", "Prefabs/Cars/Car3" };
	public static readonly string[] st_SmallCarPathList = { "Prefabs/Cars/SmallCar1", "Prefabs/Cars/SmallCar2", "Prefabs/Cars/SmallCar3" };

	// 건물과 그 가로 크기는 같은 순서. 밤 도시와 경쟁전은 fl_BuildingSizeList 를 같이 쓴다.
	public static readonly string[] st_BuildingPathList = { "Prefabs/Buildings/Building1", "Prefabs/Buildings/Building2", "Prefabs/Buildings/Building3", "Prefabs/Buildings/Building4", "Prefabs/Buildings/Building5", "Prefabs/Buildings/Building6" };
	public static readonly float[] fl_BuildingSizeList = { 8f, 10f, 12f, 9f, 11f, 10f };
	public static readonly string[] st_PVEBuildingPathList = { "Prefabs/Buildings/PVEBuilding1", "Prefabs/Buildings/PVEBuilding2", "Prefabs/Buildings/PVEBuilding3", "Prefabs/Buildings/PVEBuilding4" };
	public static readonly string[] st_CountryBuildingPathList = { "Prefabs/Buildings/CountryBuilding1", "Prefabs/Buildings/CountryBuilding2", "Prefabs/Buildings/CountryBuilding3", "Prefabs/Buildings/CountryBuilding4" };
	public static readonly string[] st_CountryBuildingNightPathList = { "Prefabs/Buildings/CountryBuildingNight1", "Prefabs/Buildings/CountryBuildingNight2", "Prefabs/Buildings/CountryBuildingNight3", "Prefabs/Buildings/CountryBuildingNight4" };
	public static readonly float[] fl_CountryBuildingSizeList = { 7f, 9f, 8f, 10f };
	public static readonly string[] st_BossBuildingPathList = { "Prefabs/Buildings/BossBuilding1", "Prefabs/Buildings/BossBuilding2", "Prefabs/Buildings/BossBuilding3" };
	public static readonly float[] fl_BossBuildingSizeList = { 5f, 6f, 7f };

	// 천족의 회사: 복도 0~1 기본, 2~3 종이 날리는 층. 물건 3~5 는 층 분위기별 소품.
	public static readonly string[] st_AngelHallwayPathList = { "Prefabs/Grounds/AngelHallway1", "Prefabs/Grounds/AngelHallway2", "Prefabs/Grounds/AngelHallway3", "Prefabs/Grounds/AngelHallway4" };
	public static readonly string st_AngelBossHallWayPath = "Prefabs/Grounds/AngelBossHallway";
	public static readonly string[] st_AngelComObjectPathList = { "Prefabs/Buildings/AngelComObject1", "Prefabs/Buildings/AngelComObject2", "Prefabs/Buildings/AngelComObject3", "Prefabs/Buildings/AngelComObject4", "Prefabs/Buildings/AngelComObject5", "Prefabs/Buildings/AngelComObject6" };
	public static readonly float[] fl_AngleComObjectSizeList = { 3f, 4f, 3f, 5f, 5f, 5f };
	// 0~1 일반 장애물, 2~4 맨홀 구간 장애물
	public static readonly string[] st_AngelObstacleList = { "Prefabs/Obstacles/AngelObstacle1", "Prefabs/Obstacles/AngelObstacle2", "Prefabs/Obstacles/AngelManhole1", "Prefabs/Obstacles/AngelManhole2", "Prefabs/Obstacles/AngelManhole3" };

	// 보스 프리팹은 조종 스크립트 이름을 따른다 (Plant 는 TurtleControl 의 거북이)
	public static string getBossPath(Boss boss)
	{
		return "Prefabs/Bosses/" + (boss == Boss.Plant ? "Turtle" : boss.ToString());
	}

	public static string getBossHPPath(Boss boss)
	{
		return "Images/UIs/BossHP/" + boss;
	}

	// 보스 조종 스크립트가 번호로 꺼내 쓰는 투사체
	public static string[] getProjectilePath(Boss boss)
	{
		switch (boss)
		{
			case Boss.Plant: return new string[] { "Prefabs/Projectiles/TurtleProjectile" };
			case Boss.Poseidon: return new string[] { "Prefabs/Projectiles/PoseidonProjectile" };
			case Boss.Guardian: return new string[] { "Prefabs/Projectiles/GuardianProjectile" };
			case Boss.Domperignon: return new string[] { "Prefabs/Projectiles/DomperignonProjectile" };
			case Boss.AngelTurtle: return new string[] { "Prefabs/Projectiles/TurtleProjectile", "Prefabs/Projectiles/AngelTurtleDropRock" };
			case Boss.AngelGuardian: return new string[] { "Prefabs/Projectiles/GuardianProjectile", "Prefabs/Projectiles/GuardianProjectile2" };
			case Boss.AngelBeelzebub: return new string[] { "Prefabs/Projectiles/AngelBeelzebubHand" };
			default: return new string[0];
		}
	}

	public static string getWeatherIndicatorPath(WeatherSort weatherSort)
	{
		return "Images/UIs/Icons/Weather" + (int)weatherSort;
	}

	public static string getAudioClipPath(AudioClip audioClip)
	{
		return "Sounds/" + audioClip;
	}

	#endregion

	#region 캐릭터 이미지 경로

	// 캐릭터 번호의 폴더 이름 (-1 마왕)
	static string getChrFolder(int it_ChrIdx)
	{
		return it_ChrIdx == -1 ? "Devilking" : ((ChrSort)it_ChrIdx).ToString();
	}

	public static string getChrPath(ChrSort chrSort)
	{
		return "Images/Characters/" + chrSort + "/Default";
	}

	public static string getSkinPath(int it_ChrIdx, int it_SkinIdx)
	{
		return "Images/Characters/" + getChrFolder(it_ChrIdx) + "/Skin" + it_SkinIdx;
	}

	// 대마왕군 직급 (0~5) 의 마왕 모습
	public static string getDevilkingPath(int it_Rank)
	{
		return "Images/Characters/Devilking/Rank" + it_Rank;
	}

	public static string getChrIconPath(int it_ChrIdx, int it_SkinIdx)
	{
		return "Images/UIs/CharacterIcons/" + getChrFolder(it_ChrIdx) + it_SkinIdx;
	}

	public static string getDevilkingIconPath(int it_Rank)
	{
		return "Images/UIs/CharacterIcons/DevilkingRank" + it_Rank;
	}

	public static string getMiniIconPath(int it_ChrIdx, int it_SkinIdx)
	{
		return "Images/UIs/CharacterMiniIcons/" + getChrFolder(it_ChrIdx) + it_SkinIdx;
	}

	public static readonly string st_RankingBlankPath = "Images/UIs/RankingCharacters/Blank";

	public static string getRankingChrPath(int it_ChrIdx, int it_SkinIdx)
	{
		return "Images/UIs/RankingCharacters/" + getChrFolder(it_ChrIdx) + it_SkinIdx;
	}

	public static string getEnermySkinPath(YourData yourData)
	{
		if (yourData.it_YourChrIdx == -1 && yourData.it_YourDevilkingRank != -1)
			return getDevilkingPath(yourData.it_YourDevilkingRank);
		return getSkinPath(yourData.it_YourChrIdx, yourData.it_YourSkinIdx);
	}

	// 스킬 아이콘. 스킨마다 그림이 다르고, 사용 중 그림은 호출하는 쪽이 "-1" 을 붙인다.
	public static string getSkillPath(int it_SkillIdx, int it_SkinIdx)
	{
		return "Images/UIs/SkillIcons/" + it_SkillIdx + (it_SkinIdx == 0 ? string.Empty : "_" + it_SkinIdx);
	}

	public static string getUserSkinAnimatorPath(UserSort userSort, int it_SkinIdx)
	{
		return "Animations/" + getChrFolder((int)userSort - 1) + "/Skin" + it_SkinIdx;
	}

	public static string getUserDevilkingAnimatorPath(int it_Rank)
	{
		return "Animations/Devilking/Rank" + it_Rank;
	}

	// 그림의 가로 pivot, 캐릭터 번호 + 1 (0 은 마왕)
	static readonly float[] fl_ChrSkinPivotList = { 0.5f, 0.5f, 0.5f, 0.45f, 0.5f, 0.5f, 0.4f, 0.5f, 0.5f };
	static readonly float[] fl_MainSkinPivotList = { 0.5f, 0.5f, 0.5f, 0.45f, 0.5f, 0.55f, 0.4f, 0.5f, 0.5f };
	static readonly float[] fl_PVESkinPivotList = { 0.5f, 0.45f, 0.5f, 0.45f, 0.5f, 0.5f, 0.35f, 0.5f, 0.5f };

	public static float getChrSkinPivot(int it_ChrIdx) { return fl_ChrSkinPivotList[it_ChrIdx + 1]; }
	public static float getMainSkinPivot(int it_ChrIdx) { return fl_MainSkinPivotList[it_ChrIdx + 1]; }
	public static float getPVESkinPivot(int it_ChrIdx) { return fl_PVESkinPivotList[it_ChrIdx + 1]; }

	#endregion

	#region 아이콘 경로

	public static string getComPath(int it_ComLevel)
	{
		return "Images/UIs/Company/Com" + it_ComLevel;
	}

	// 경쟁전 등급 (-1 은 배치 전)
	public static string getDevilRankIconPath(int it_DevilRank)
	{
		return "Images/UIs/DevilRank/" + it_DevilRank;
	}

	public static string getShopPath(ShopSort shopSort)
	{
		return "Images/UIs/Shop/" + shopSort;
	}

	// 재료 번호: 십의 자리 등급, 일의 자리 종류
	public static string getMaterialPath(int it_Material)
	{
		return "Images/UIs/Material/" + it_Material / 10 % 10 + it_Material % 10;
	}

	public static string getWeaponPath(int it_WeaponRank, int it_WeaponStatOrder)
	{
		return "Images/UIs/Weapon/" + it_WeaponRank + it_WeaponStatOrder;
	}

	public static string getAchieveMedalPath(int it_Group, int it_Idx)
	{
		return "Images/UIs/Medal/" + it_Group + "_" + it_Idx;
	}

	static readonly string[] st_CurrencyIconList = { "Money2", "DevilGold1", "SkinPiece1", "PVETicket1" };

	// 보상 번호의 아이콘: 0 재산, 1 마계석, 2 스킨 조각, 3 경쟁전 티켓, 1x 상점 상품, 3x 캐릭터 (값이 캐릭터),
	// 4x 스킨 (값이 스킨 번호), 1xx 재료, 2xx 무기
	public static string getAchievePath(int it_Sort, int it_Value)
	{
		if (it_Sort >= 200) return getWeaponPath(it_Sort / 10 % 10, it_Sort % 10);
		if (it_Sort >= 100) return getMaterialPath(it_Sort % 100);
		if (it_Sort / 10 == 4) return getChrIconPath(it_Value / 100 - 11, it_Value % 100);
		if (it_Sort / 10 == 3) return getChrIconPath(it_Value, 0);
		if (it_Sort / 10 == 1) return getShopPath((ShopSort)(it_Sort % 10));
		if (it_Sort < st_CurrencyIconList.Length) return "Images/UIs/Icons/" + st_CurrencyIconList[it_Sort];
		return "Images/UIs/Icons/" + it_Sort;
	}

	#endregion

	#region 캐릭터 표

	static readonly string[] st_ChrNameList = { "뮬랑", "양동기", "콕스", "길리안", "돔페리뇽", "드래곤", "아스마다", "진선우" };

	// -1 는 마왕 (마왕 스킨 10xx 의 캐릭터 번호, it_UserChrMain -1 과 같다).
	public static string getChrName(ChrSort chrSort)
	{
		if ((int)chrSort == -1) return Language.getWord(Language.Scene.Chr, "마왕");
		return Language.getWord(Language.Scene.Chr, st_ChrNameList[(int)chrSort]);
	}

	static readonly string[] st_ChrBeforeInfoList = {
		"마계군 제 2소속 흡혈귀.\r\n마왕의 피를 노리고 회사까지 따라왔다.",
		"마왕의 회사 동료인 평범한 인간.\r\n출근은 싫지만 일은 잘한다.",
		"인간의 편에 선 좀비.\r\n저주 때문에 술을 마셔도 취하지 않는다.",
		"마왕을 모시는 집사.\r\n요리와 살림을 도맡고 있다.",
		"박봉기업의 대표였던 고양이.\r\n다시 회사를 차리려고 돈을 모은다.",
		"세계의 균형자 드래곤족.\r\n인간계의 책을 좋아한다.",
		"마왕의 할머니.\r\n퀴즈를 좋아한다.",
		"세계 정복을 돕는 인간.\r\n곧 공개 예정!"
	};

	public static string getChrBeforeInfo(ChrSort chrSort)
	{
		return Language.getWord(Language.Scene.Chr, st_ChrBeforeInfoList[(int)chrSort]);
	}

	// 캐릭터 고유 스킬 (스킬 번호는 서버 it_ChrSkillIdx 와 같다)
	static readonly int[] it_ChrSkillIdxList = { 1, 3, 4, 5, 6, 8, 7, 9 };

	public static string getChrSkillContent(ChrSort chrSort)
	{
		return getDevilkingSkillContent(it_ChrSkillIdxList[(int)chrSort]);
	}

	static readonly string[] st_SkillContentList = {
		"파이어볼\r\n불덩이를 날려 앞을 막는 것들을 쓰러뜨립니다",
		"흡혈\r\n잠시 동안 부딪히는 사람들의 기운을 빼앗습니다",
		"안젤리카\r\n3초 동안 거대하게 변신해 주변을 모두 날려버립니다",
		"정시 출근\r\n4배 빠르게 달려 나갑니다",
		"좀비 러시\r\n5배 빠르게 달려 나갑니다",
		"집사의 배웅\r\n빠르게 달리며 길을 비켜 달라고 부탁합니다",
		"비전\r\n주변 사람들의 시선을 빼앗습니다",
		"할머니의 호통\r\n멈춰 서서 주변을 조용하게 만듭니다",
		"브레스\r\n한 번 더 누르면 멈춰 서서 브레스를 내뿜습니다",
		"폭파\r\n라인마다 폭발을 일으킵니다 (라인마다 마나 소모)"
	};

	public static string getDevilkingSkillContent(int it_SkillIdx)
	{
		return Language.getWord(Language.Scene.Chr, st_SkillContentList[it_SkillIdx]);
	}

	// 강화 단계 [일반, 슈퍼, 하이퍼] 별 상승치 [최고 속도, 가속, 마나, 회피]. 모든 캐릭터와 마왕이 같다.
	static readonly int[][] it_ChrReinforceList = {
		new int[] { 1, 1, 1, 1 },
		new int[] { 2, 2, 2, 2 },
		new int[] { 3, 3, 3, 3 }
	};

	public static int[][] getChrReinforce(int it_ChrIdx)
	{
		return it_ChrReinforceList;
	}

	// 특수 버프: 경력 1 마다 붙는 양과 그 설명 ({0} 이 양)
	static readonly int[] it_ChrBuffFactorList = { 1, 1, 2, 1, 1, 1, 1, 1 };
	static readonly string[] st_ChrBuffList = {
		"회사 월급 +{0}%",
		"회사 성장 속도 +{0}%",
		"출근 보상 재산 +{0}%",
		"피로도 회복 +{0}",
		"회사 매각 금액 +{0}%",
		"인센티브 대기 시간 -{0}분",
		"명성 경험치 +{0}%",
		"세계 정복 지지율 +{0}%"
	};

	public static int getChrBuffCount(ChrSort chrSort, int it_Level)
	{
		return it_ChrBuffFactorList[(int)chrSort] * it_Level;
	}

	public static string getChrBuffCom(ChrSort chrSort, int it_Level)
	{
		return string.Format(Language.getWord(Language.Scene.Com, st_ChrBuffList[(int)chrSort]), getChrBuffCount(chrSort, it_Level));
	}

	public static string getChrBuff(ChrSort chrSort, int it_Level)
	{
		return string.Format(Language.getWord(Language.Scene.Chr, st_ChrBuffList[(int)chrSort]), getChrBuffCount(chrSort, it_Level));
	}

	// 영입 미션 (ChrManager.setMission 이 같은 순서로 진행도를 센다). null 은 공개 예정.
	static readonly string[][] st_ChrActiveList = {
		new string[] { "대리 경험치 600 달성", "재산 4000만 모으기" },
		new string[] { "회사 1개 설립", "마왕 명성 2 달성", "세계 정복 1회 참여" },
		new string[] { "마왕 명성 3 달성", "하루에 경쟁전 3회 출근", "회사 2개 보유" },
		new string[] { "마왕 명성 5 달성", "하루에 인센티브 3회 받기", "레벨 7 이상 회사 매각" },
		new string[] { "마왕 명성 7 달성", "회사 3개 보유", "돔페리뇽의 회사 1회 출근" },
		new string[] { "마왕 명성 10 달성", "돔페리뇽 경력 5 달성", "세계 정복 상위 70% 달성" },
		new string[] { "마왕 명성 12 달성", "회사 레벨 합 30 달성", "+2 이상 무기 3개 보유" },
		null
	};
	static readonly int[][] it_ChrActiveCountList = {
		new int[] { 1, 1 },
		new int[] { 1, 2, 1 },
		new int[] { 3, 3, 2 },
		new int[] { 5, 3, 1 },
		new int[] { 7, 3, 1 },
		new int[] { 10, 5, 1 },
		new int[] { 12, 30, 3 },
		null
	};

	public static string[] getChrActiveList(ChrSort chrSort)
	{
		string[] st_List = st_ChrActiveList[(int)chrSort];
		if (st_List == null) return null;
		string[] st_Words = new string[st_List.Length];
		for (int i = 0; i < st_List.Length; i++)
			st_Words[i] = Language.getWord(Language.Scene.Chr, st_List[i]);
		return st_Words;
	}

	public static int[] getChrActiveCountList(ChrSort chrSort)
	{
		return it_ChrActiveCountList[(int)chrSort];
	}

	// 마왕 직급: -1 대표, 0~5 대마왕군 직급
	static readonly string[] st_DevilkingRankList = { "인턴", "사원", "대리", "과장", "차장", "부장" };

	public static string getUserDevilkingRank(int it_Rank)
	{
		return Language.getWord(Language.Scene.Prefabs, it_Rank == -1 ? "대표" : st_DevilkingRankList[it_Rank]);
	}

	// NPC 회사 (it_ComSort -1) 의 출근 보상, 직급 0~5 순서 (단위 만)
	public static readonly int[] it_NPCMoneyList = { 100, 200, 300, 400, 500, 600 };

	#endregion

	#region 스킨

	// 스킨 상점 번호 = (캐릭터 번호 + 11) * 100 + 스킨 번호. 예: 마왕 10 -> 1010, 뮬랑 5 -> 1105
	public static int getSkinIdx(int it_ChrIdx, int it_SkinIdx)
	{
		return (it_ChrIdx + 11) * 100 + it_SkinIdx;
	}

	// 마지막 스킨 번호, 캐릭터 번호 + 1 (0 은 마왕)
	static readonly int[] it_SkinMaxIdxList = { 14, 5, 2, 3, 3, 2, 2, 2, 0 };

	public static int getSkinMaxIdx(int it_ChrIdx)
	{
		return it_SkinMaxIdxList[it_ChrIdx + 1];
	}

	// 마왕의 대마왕군 스킨 1~4
	static readonly string[] st_DevilkingRankSkinList = { "대마왕군 첫 번째 자리", "대마왕군 2~3번째 자리", "브루셀", "대마왕군 4~10번째 자리" };

	public static string getSkinName(int it_ChrIdx, int it_SkinIdx)
	{
		if (it_SkinIdx == 0)
			return Language.getWord(Language.Scene.Chr, "기본 스킨");
		if (it_ChrIdx == -1 && it_SkinIdx <= st_DevilkingRankSkinList.Length)
			return Language.getWord(Language.Scene.Chr, st_DevilkingRankSkinList[it_SkinIdx - 1]);
		return (it_ChrIdx == -1 ? Language.getWord(Language.Scene.Chr, "마왕") : getChrName((ChrSort)it_ChrIdx)) + Language.getWord(Language.Scene.Chr, " 스킨 ") + it_SkinIdx;
	}

	// 스킨 상점 번호로 찾는 이름
	public static string getSkinName(int it_ShopIdx)
	{
		return getSkinName(it_ShopIdx / 100 - 11, it_ShopIdx % 100);
	}

	#endregion

	#region 상점

	static readonly string[] st_ShopNameList = {
		"피로 회복제", "강화 확률 증가", "강화 초기화", "타임머신 티켓", "회사 부스터", "회사 이전",
		"경쟁전 티켓", "이름 변경", "하우스 부스터", "광고 프리패스", "곽차박스", "마왕거부 선언문", "스킨 조각 양도서"
	};

	public static string getShopName(ShopSort shopSort)
	{
		return Language.getWord(Language.Scene.Prefabs, st_ShopNameList[(int)shopSort]);
	}

	#endregion

	#region 업적

	// ProfileAchieveControl 의 줄 i 가 업적 번호 it_AchieveIdxList[i]
	public static readonly int[] it_AchieveIdxList = {
		0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28,
		29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56
	};

	// 업적 달성 목표. 30~39 는 세계 정복 최고 등급 (1 상위 90% ... 10 1등), 44~49 는 경쟁전 등급 도달 여부.
	public static readonly int[] it_AchieveCountList = {
		30, 2, 1, 1, 1, 1, 1, 15, 30, 5, 10, 50, 100,
		10, 30, 50, 100, 300, 500, 1000, 3000, 5000, 10000,
		5, 10, 15, 20, 25, 30,
		1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10,
		2, 3, 5, 10,
		1, 1, 1, 1, 1, 1,
		10, 30, 50, 100, 300, 500, 1000
	};

	// 구글 플레이 업적 id, 업적 번호 순서
	public static readonly string[] st_AchieveGoogleList = getAchieveGoogleList();

	static string[] getAchieveGoogleList()
	{
		string[] st_List = new string[it_AchieveIdxList.Length];
		for (int i = 0; i < st_List.Length; i++)
			st_List[i] = "achievement_" + i;
		return st_List;
	}

	// 달성했지만 보상을 받지 않은 업적이 있는가 (st_UserAchieveList 는 보상 받은 업적 번호 목록)
	public static bool isAchieveNotif(string st_UserAchieveList)
	{
		ArrayList al_AchieveList = new ArrayList();
		if (!string.IsNullOrEmpty(st_UserAchieveList))
			al_AchieveList.AddRange(st_UserAchieveList.Split(','));
		for (int i = 0; i < it_AchieveIdxList.Length; i++)
		{
			if (!al_AchieveList.Contains(it_AchieveIdxList[i] + string.Empty) && getAchieveCount(i) >= it_AchieveCountList[i])
				return true;
		}
		return false;
	}

	// ProfileAchieveControl.setData 와 같은 진행도
	static int getAchieveCount(int i)
	{
		SaveData.UserData userData = SaveData.Instance().getUserData();
		if (i == 0) return userData.it_UserFriendCount;
		if (i == 1) return (string.IsNullOrEmpty(userData.dt_UserFacebookSyncTime) ? 0 : 1) + (string.IsNullOrEmpty(userData.dt_UserTwitterSyncTime) ? 0 : 1);
		if (i == 2) return userData.ja_CooperationList == null ? 0 : userData.ja_CooperationList.Length;
		if (i == 3) return userData.it_UserFacebookUpload;
		if (i == 4) return userData.it_UserTwitterUpload;
		if (i == 5) return userData.it_UserComCount;
		if (i == 6) return userData.it_UserComSellCount;
		if (i < 9) return userData.it_UserComMaxLevel;
		if (i < 13) return userData.it_UserComLevel30Count;
		if (i < 23) return userData.it_UserComRunCount;
		if (i < 29) return SaveData.Instance().getUserDevilkingData().it_UserDevilkingFame;
		if (i == 29) return userData.it_UserRuleTheWorldCount;
		if (i < 40) return userData.it_UserRuleTheWorldMaxRank;
		if (i < 44) return userData.it_UserRuleTheWorldWinCount;
		if (i < 50) return userData.it_UserDevilRank != -1 && i - 44 <= userData.it_UserDevilRank ? 1 : 0;
		return userData.it_UserQuizCount;
	}

	#endregion

	#region 세계 정복 지도

	// Area 순서. 세계 지도 위 자리, 확대했을 때의 자리, 기울기 (y 는 음수라야 되돌아갈 때 한 바퀴 돌지 않는다), 크기
	public static readonly Vector2[] v2_MapAreaList = {
		new Vector2(300f, 60f), new Vector2(-40f, 160f), new Vector2(-30f, -90f), new Vector2(110f, 60f),
		new Vector2(-360f, 140f), new Vector2(-260f, -160f), new Vector2(360f, -170f)
	};
	public static readonly Vector2[] v2_AreaMapList = {
		new Vector2(0f, 0f), new Vector2(0f, 20f), new Vector2(0f, 0f), new Vector2(0f, 20f),
		new Vector2(0f, 10f), new Vector2(0f, 0f), new Vector2(0f, 0f)
	};
	public static readonly Vector3[] v3_AreaMapAngleList = {
		new Vector3(20f, -10f, 0f), new Vector3(20f, -10f, 0f), new Vector3(20f, -10f, 0f), new Vector3(20f, -10f, 0f),
		new Vector3(20f, -10f, 0f), new Vector3(20f, -10f, 0f), new Vector3(20f, -10f, 0f)
	};
	public static readonly Vector3[] v3_AreaMapScaleList = {
		new Vector3(1.5f, 1.5f, 1f), new Vector3(2.5f, 2.5f, 1f), new Vector3(1.8f, 1.8f, 1f), new Vector3(2.5f, 2.5f, 1f),
		new Vector3(1.6f, 1.6f, 1f), new Vector3(1.8f, 1.8f, 1f), new Vector3(2f, 2f, 1f)
	};

	#endregion

	#region 기타

	// 선택할 수 있는 시간대, UTC 차이를 15분 단위로 (예: 36 은 UTC+9, 22 는 UTC+5:30)
	public static readonly int[] it_TimeZoneList = {
		-48, -44, -40, -38, -36, -32, -28, -24, -20, -16, -14, -12, -8, -4, 0, 4, 8, 12, 14, 16, 18, 20, 22, 23, 24,
		26, 28, 32, 35, 36, 38, 40, 42, 44, 48, 51, 52, 56
	};

	// 인트로에서 한 글자씩 나오는 이야기
	public static readonly string[] st_IntroList = {
		"마계의 마왕은 인간계를 정복하기로 마음먹었다.",
		"하지만 인간계를 정복하려면 무엇보다 돈이 필요했다.",
		"그래서 마왕은 인간계의 회사에 취직했다.",
		"오늘부터 마왕의 출근길이 시작된다!"
	};

	#endregion
}
