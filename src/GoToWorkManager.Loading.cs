/*
 * Runs the loading coroutine for a run. It shows a mode-specific hint and works out which stage
 * types and areas the devil king's rank and experience unlock. It loads the prefabs, sprites and
 * audio clips that the game mode, road, weather and night flag call for into the shared oj_
 * fields, and picks three stage types for Normal and Boss runs. Work is split into chunks
 * separated by yield return null, so the loading gauge advances 0, 0.25, 0.5, 0.75 and 1 across
 * frames. It then wires NextStageControl's callbacks, applies the tutorial overrides, pads loading
 * to at least three seconds and starts MakeStage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public partial class GoToWorkManager : MonoBehaviour
{
    /// <summary>
    /// Expected to be started with StartCoroutine. It reads gameSort, weatherSort, roadSort,
    /// bl_Night, stageData and saveData, which must be set beforehand, and fills the oj_ fields and
    /// lists that MakeStage later reads.
    /// </summary>
    private IEnumerator Loading()
    {
        // Wall-clock start time, compared at the end to hold the loading screen for at least 3000
        // ms.
        long lg_StartTime = Util.currentTimeMillis();

        im_LoadingGage.fillAmount = 0f;

        // The hint text depends only on the mode; Normal and Boss show the remaining ticket count
        // between two localized fragments.
        if (gameSort == Params.GameSort.Normal || gameSort == Params.GameSort.Boss)
        {
            tx_Loading.text = Language.getWord(Language.Scene.GoToWork, "남은 타임머신 티켓 수 ") + stageData.it_UserTimeMachineCount + Language.getWord(Language.Scene.GoToWork, "개");
        }
        else if (gameSort == Params.GameSort.Versus)
        {
            tx_Loading.text = Language.getWord(Language.Scene.GoToWork, "경쟁전 포인트와 최고속도를 기준으로 매칭됩니다");
        }
        else if (gameSort == Params.GameSort.AngelCom)
        {
            tx_Loading.text = Language.getWord(Language.Scene.GoToWork, "강인함이 높을 수록 천족의 회사 안에서 오래 버틸 수 있어요!");
        }
        else
        {
            // Any mode not listed above gets an empty hint rather than keeping old text.
            tx_Loading.text = string.Empty;
        }

        // 난이도에 따른 스테이지(지형) 배열 생성
        al_DiffStageList = new System.Collections.ArrayList();
        // SideWalk is always added first and no later weather or SubWay filter removes it, so
        // index 0 of every filtered stage list built from this one is SideWalk.
        al_DiffStageList.Add(Params.Stage.SideWalk);
        // Rank -1 passes every gate in this block. Otherwise FallingRock needs rank 2 or higher,
        // or rank 1 with at least 200 EXE; e.g. rank 1 with 150 EXE gets only SideWalk here.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1 || saveData.getUserDevilkingData().it_UserDevilkingRank > 1 || (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserDevilkingData().it_UserDevilkingEXE >= 200))
        {
            al_DiffStageList.Add(Params.Stage.FallingRock);
        }
        // SubWay unlocks from rank 2 onward with no EXE condition.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1 || saveData.getUserDevilkingData().it_UserDevilkingRank > 1)
        {
            al_DiffStageList.Add(Params.Stage.SubWay);
        }
        // Construction needs rank 4 or higher; rank 3 never gets it, whatever its EXE.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1 || saveData.getUserDevilkingData().it_UserDevilkingRank > 3)
        {
            al_DiffStageList.Add(Params.Stage.Construction);
        }
        // Zoo needs rank 5 or higher, or rank 4 with at least 200 EXE.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1 || saveData.getUserDevilkingData().it_UserDevilkingRank > 4 || (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE >= 200))
        {
            al_DiffStageList.Add(Params.Stage.Zoo);
        }

        // 난이도에 따른 구역 배열 생성
        al_DiffAreaList = new System.Collections.ArrayList();
        al_DiffAreaList.Add(Params.AreaSort.Normal);
        // Hentai needs rank 3 or higher, or rank 2 with 400 EXE; RushHour below uses the same rule
        // with 600 EXE, so at rank 2 with 500 EXE only Normal and Hentai are in the list.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1 || saveData.getUserDevilkingData().it_UserDevilkingRank > 2 || (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE >= 400))
        {
            al_DiffAreaList.Add(Params.AreaSort.Hentai);
        }
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1 || saveData.getUserDevilkingData().it_UserDevilkingRank > 2 || (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE >= 600))
        {
            al_DiffAreaList.Add(Params.AreaSort.RushHour);
        }

        // 골드 위치 설정
        fl_GetItemPosList = new float[stageData.it_GetItem];
        for (int intTemp = 0; intTemp < stageData.it_GetItem; intTemp++)
        {
            // The float Random.Range includes both ends, so each position lies in [10,
            // it_MapCount*60 - 10]. For example, it_MapCount 5 gives a range of 10 to 290.
            fl_GetItemPosList[intTemp] = Random.Range(10f, stageData.it_MapCount * 20f * 3f - 10f);
        }

        // The path is chosen by the current weather; the "as Sprite" cast leaves the image's
        // sprite null if the loaded asset is missing or not a Sprite.
        im_WeatherIndicator.sprite = Resources.Load(Params.getWeatherIndicatorPath(weatherSort), typeof(Sprite)) as Sprite;

        oj_LineIndicator = Resources.Load("Prefabs/Users/LineIndicator");
        
        // Versus and the default branch take the skill from stageData.it_UserSkillIdx; only the
        // skin comes from the devil king when it_UserChrIdx is -1, or else from the chosen user
        // character.
        if (gameSort == Params.GameSort.Versus)
        {
            audioControl.LoadSource(Params.AudioClip.PVP);
            // it_UserChrIdx is a user-character index; it is resolved to the character type
            // (it_ChrIdx) before looking up the display name. -1 means the devil king is playing.
            tx_Name.text = stageData.it_UserChrIdx == -1 ? saveData.getUserDevilkingData().st_UserDevilkingName : Params.getChrName((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_ChrIdx);
            if(stageData.it_UserChrIdx == -1)
            {
                im_Skill.sprite = Resources.Load(Params.getSkillPath(stageData.it_UserSkillIdx, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
            }
            else
            {
                im_Skill.sprite = Resources.Load(Params.getSkillPath(stageData.it_UserSkillIdx, saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
            }
        }
        else if (gameSort == Params.GameSort.AngelCom)
        {
            audioControl.LoadSource(Params.AudioClip.PVP);
            // AngelCom shows the floor number, using it_Difficulty, instead of the stage level.
            tx_StageLevel.text = Language.getWord(Language.Scene.GoToWork, "천족의 회사 ") + stageData.it_Difficulty + Language.getWord(Language.Scene.GoToWork, "층");
            // Here the first entry of ja_ChrOrderList holds a character type index, not a
            // user-character index, so it is looked up with getUserChrDataByChrIdx; -1 again
            // selects the devil king.
            tx_Name.text = stageData.ja_ChrOrderList[0].it_ChrIdx == -1 ? saveData.getUserDevilkingData().st_UserDevilkingName : Params.getChrName((Params.ChrSort)stageData.ja_ChrOrderList[0].it_ChrIdx);
            if(stageData.ja_ChrOrderList[0].it_ChrIdx == -1)
            {
                // Unlike the other modes, AngelCom uses the devil king's own selected skill rather
                // than stageData.it_UserSkillIdx.
                im_Skill.sprite = Resources.Load(Params.getSkillPath(saveData.getUserDevilkingData().it_UserDevilkingUseSkillIdx, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;                
            }
            else
            {
                // For a character, both the skill index and the skin come from that character's
                // saved data.
                im_Skill.sprite = Resources.Load(Params.getSkillPath(saveData.getUserChrDataByChrIdx((Params.ChrSort)stageData.ja_ChrOrderList[0].it_ChrIdx).it_ChrSkillIdx, saveData.getUserChrDataByChrIdx((Params.ChrSort)stageData.ja_ChrOrderList[0].it_ChrIdx).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
            }
            
        }
        else
        {
            audioControl.LoadSource(Params.AudioClip.Play);
            tx_StageLevel.text = Language.getWord(Language.Scene.GoToWork, "스테이지 레벨 ") + stageData.it_Difficulty;
            tx_Name.text = stageData.it_UserChrIdx == -1 ? saveData.getUserDevilkingData().st_UserDevilkingName : Params.getChrName((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_ChrIdx);
            if(stageData.it_UserChrIdx == -1)
            {
                im_Skill.sprite = Resources.Load(Params.getSkillPath(stageData.it_UserSkillIdx, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
            }
            else
            {
                im_Skill.sprite = Resources.Load(Params.getSkillPath(stageData.it_UserSkillIdx, saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
            }
        }
        
        // These clips are loaded in every mode, after the mode-specific background track chosen
        // above.
        audioControl.LoadSource(Params.AudioClip.Crash);
        audioControl.LoadSource(Params.AudioClip.Fever);
        audioControl.LoadSource(Params.AudioClip.Fly);
        audioControl.LoadSource(Params.AudioClip.Jump);
        audioControl.LoadSource(Params.AudioClip.Walk);
        audioControl.LoadSource(Params.AudioClip.Stune);
        audioControl.LoadSource(Params.AudioClip.Hit);
        audioControl.LoadSource(Params.AudioClip.ButtonClick);

        // Yielding one frame here lets the gauge redraw at 25% before the heavier prefab loading.
        im_LoadingGage.fillAmount = 0.25f;
        yield return null;
        oj_Dialog = Resources.Load("Prefabs/UIs/Dialog");
        oj_BuffItem = Resources.Load("Prefabs/UIs/BuffItem");
        oj_Manhole = Resources.Load("Prefabs/Items/Manhole");
        oj_BonusManhole = Resources.Load("Prefabs/Items/BonusManhole");
        oj_FallingRock = Resources.Load("Prefabs/Obstacles/FallingRock");

        // The angel obstacle prefabs are loaded in every mode, one per path in
        // Params.st_AngelObstacleList.
        oj_AngelObstacleList = new Object[Params.st_AngelObstacleList.Length];
        for(int intTemp = 0; intTemp < oj_AngelObstacleList.Length; intTemp++)
        {
            oj_AngelObstacleList[intTemp] = Resources.Load(Params.st_AngelObstacleList[intTemp]);
        }

        // AngelCom uses the BoxAdvanced prefab; every other mode uses the plain Box.
        if (gameSort == Params.GameSort.AngelCom)
        {
            oj_Box = Resources.Load("Prefabs/UIs/BoxAdvanced");
        }
        else
        {
            oj_Box = Resources.Load("Prefabs/UIs/Box");
        }
        oj_Tunnel = Resources.Load("Prefabs/Items/Tunnel");
        oj_TouchHit = Resources.Load("Prefabs/UIs/TouchHit");
        oj_Pigeon = Resources.Load("Prefabs/Items/Pigeon");
        oj_GoldGoblin = Resources.Load("Prefabs/Items/GoldGoblin");

        // Colleague setup runs only for these four modes; any other mode leaves oj_Colleague and
        // al_ColleagueList untouched.
        if (gameSort == Params.GameSort.Versus || gameSort == Params.GameSort.AngelCom || gameSort == Params.GameSort.Normal || gameSort == Params.GameSort.Boss)
        {
            oj_Colleague = Resources.Load("Prefabs/Users/Colleague");

            // inGame 에서 보이는 나를 도와주는 놈
            if (gameSort == Params.GameSort.Versus)
            {
                // In Versus, every active owned character except the one being played becomes a
                // colleague. The list receives character types (it_ChrIdx) while the comparison
                // uses user-character indices.
                for (int intTemp = 0; intTemp < saveData.getUserData().ja_UserChrList.Length; intTemp++)
                {
                    // al_ColleagueList is not created in this method, so entries are appended to
                    // whatever it already holds.
                    if (stageData.it_UserChrIdx != saveData.getUserData().ja_UserChrList[intTemp].it_UserChrIdx && saveData.getUserData().ja_UserChrList[intTemp].it_UserChrActive == 1)
                    {
                        al_ColleagueList.Add(saveData.getUserData().ja_UserChrList[intTemp].it_ChrIdx);
                    }
                }
            }
            else if (gameSort == Params.GameSort.Normal || gameSort == Params.GameSort.Boss)
            {
                // Each of the company's two slots is skipped if it is empty (-1), holds the played
                // character, or holds an inactive character. So a Normal run adds zero to two
                // colleagues here.
                if(saveData.getComDataByComIdx(stageData.it_ComIdx).it_ComChr1 != -1 && saveData.getComDataByComIdx(stageData.it_ComIdx).it_ComChr1 != stageData.it_UserChrIdx
                    && saveData.getUserChrDataByUserChrIdx(saveData.getComDataByComIdx(stageData.it_ComIdx).it_ComChr1).it_UserChrActive == 1)
                {
                    al_ColleagueList.Add(saveData.getUserChrDataByUserChrIdx(saveData.getComDataByComIdx(stageData.it_ComIdx).it_ComChr1).it_ChrIdx);
                }
                if (saveData.getComDataByComIdx(stageData.it_ComIdx).it_ComChr2 != -1 && saveData.getComDataByComIdx(stageData.it_ComIdx).it_ComChr2 != stageData.it_UserChrIdx
                    && saveData.getUserChrDataByUserChrIdx(saveData.getComDataByComIdx(stageData.it_ComIdx).it_ComChr2).it_UserChrActive == 1)
                {
                    al_ColleagueList.Add(saveData.getUserChrDataByUserChrIdx(saveData.getComDataByComIdx(stageData.it_ComIdx).it_ComChr2).it_ChrIdx);
                }
            }
            else if (gameSort == Params.GameSort.AngelCom)
            {
                // In AngelCom the colleague list gets -1, the same value used elsewhere in this
                // method for the devil king.
                al_ColleagueList.Add(-1);
            }

            // When a regular character is played and that character is active, -1 is added as
            // well. With the devil king playing (it_UserChrIdx -1), nothing is added.
            if (stageData.it_UserChrIdx != -1 && saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrActive == 1)
            {
                al_ColleagueList.Add(-1);
            }
        }

        oj_MonsterList = new Object[Params.st_MonsterPathList.Length];
        for (int intTemp = 0; intTemp < oj_MonsterList.Length; intTemp++)
        {
            oj_MonsterList[intTemp] = Resources.Load(Params.st_MonsterPathList[intTemp]);
        }

        // Versus uses a single Slime people prefab and the PVE building set.
        if (gameSort == Params.GameSort.Versus)
        {
            // PVE 에서 사용할 사람들
            oj_PeopleList = new Object[1];
            oj_PeopleList[0] = Resources.Load("Prefabs/People/Slime");

            // PVE 에서 사용할 건물들
            oj_BuildingList = new Object[Params.st_PVEBuildingPathList.Length];
            for (int intTemp = 0; intTemp < oj_BuildingList.Length; intTemp++)
            {
                oj_BuildingList[intTemp] = Resources.Load(Params.st_PVEBuildingPathList[intTemp]);
            }

            // Construction prefabs are loaded only when the stage has constructions; with a count
            // of 0 these fields keep whatever they held before.
            if (stageData.it_ConstructionCount > 0)
            {
                oj_Construction = Resources.Load("Prefabs/Buildings/PVEConstruction");
                oj_ConstructionObstacle = Resources.Load("Prefabs/Obstacles/ConstructionObstacle");
            }
        }
        else if (gameSort == Params.GameSort.Normal || gameSort == Params.GameSort.Boss)
        {
            oj_PeopleList = new Object[Params.st_PeoplePathList.Length];
            for (int intTemp = 0; intTemp < oj_PeopleList.Length; intTemp++)
            {
                oj_PeopleList[intTemp] = Resources.Load(Params.st_PeoplePathList[intTemp]);
            }

            // 건물스프라이트 불러오기
            if (roadSort == Params.RoadSort.Country)
            {
                // 시골지형
                if (bl_Night)
                {
                    oj_BuildingList = new Object[Params.st_CountryBuildingNightPathList.Length];
                    for (int intTemp = 0; intTemp < oj_BuildingList.Length; intTemp++)
                    {
                        oj_BuildingList[intTemp] = Resources.Load(Params.st_CountryBuildingNightPathList[intTemp]);
                    }
                }
                else
                {
                    oj_BuildingList = new Object[Params.st_CountryBuildingPathList.Length];
                    for (int intTemp = 0; intTemp < oj_BuildingList.Length; intTemp++)
                    {
                        oj_BuildingList[intTemp] = Resources.Load(Params.st_CountryBuildingPathList[intTemp]);
                    }
                }
            }
            else
            {
                if (bl_Night)
                {
                    oj_BuildingList = new Object[Params.st_PVEBuildingPathList.Length];
                    for (int intTemp = 0; intTemp < oj_BuildingList.Length; intTemp++)
                    {
                        oj_BuildingList[intTemp] = Resources.Load(Params.st_PVEBuildingPathList[intTemp]);
                    }
                }
                else
                {
                    oj_BuildingList = new Object[Params.st_BuildingPathList.Length];
                    for (int intTemp = 0; intTemp < oj_BuildingList.Length; intTemp++)
                    {
                        oj_BuildingList[intTemp] = Resources.Load(Params.st_BuildingPathList[intTemp]);
                    }
                }
            }
            

            // 술취한사람스프라이트불러오기
            if (bl_Night)
            {
                oj_OddPeople = Resources.Load("Prefabs/People/Drunk");
            }
            else
            {
                oj_OddPeople = Resources.Load("Prefabs/People/Bycircle");
            }
            // 불도저스프라이트불러오기

            oj_Bulldozer = Resources.Load("Prefabs/People/Bulldozer");
            // 동물스프라이트불러오기
            oj_AnimalList = new Object[Params.st_AnimalPathList.Length];

            for (int intTemp = 0; intTemp < oj_AnimalList.Length; intTemp++)
            {
                oj_AnimalList[intTemp] = Resources.Load(Params.st_AnimalPathList[intTemp]);
            }

            // Boss building prefabs are loaded for both Normal and Boss runs, not only Boss.
            oj_BossBuildingList = new Object[Params.st_BossBuildingPathList.Length];
            for (int intTemp = 0; intTemp < oj_BossBuildingList.Length; intTemp++)
            {
                oj_BossBuildingList[intTemp] = Resources.Load(Params.st_BossBuildingPathList[intTemp]);
            }

            // 공사판스프라이트 불러오기
            if (stageData.it_ConstructionCount > 0)
            {
                // At night the construction site reuses the PVE prefab; the obstacle prefab is the
                // same either way.
                if (bl_Night)
                {
                    oj_Construction = Resources.Load("Prefabs/Buildings/PVEConstruction");
                }
                else
                {
                    oj_Construction = Resources.Load("Prefabs/Buildings/Construction");
                }
                oj_ConstructionObstacle = Resources.Load("Prefabs/Obstacles/ConstructionObstacle");
            }
        }
        else if(gameSort == Params.GameSort.AngelCom)
        {
            // 엔젤 컴퍼니 스프라이트 불러오기
            oj_AngelComObjectList = new Object[Params.st_AngelComObjectPathList.Length];

            for(int intTemp = 0; intTemp < oj_AngelComObjectList.Length; intTemp++)
            {
                oj_AngelComObjectList[intTemp] = Resources.Load(Params.st_AngelComObjectPathList[intTemp]);
            }
        }

        // Wind replaces the whole tree set with a single TreeWind prefab; any other weather loads
        // every path in st_TreePathList.
        if (weatherSort == Params.WeatherSort.Wind)
        {
            oj_TreeList = new Object[1];
            oj_TreeList[0] = Resources.Load("Prefabs/Foregrounds/TreeWind");
        }
        else
        {
            oj_TreeList = new Object[Params.st_TreePathList.Length];
            for (int intTemp = 0; intTemp < oj_TreeList.Length; intTemp++)
            {
                oj_TreeList[intTemp] = Resources.Load(Params.st_TreePathList[intTemp]);
            }
        }

        oj_CarList = new Object[Params.st_CarPathList.Length];
        for (int intTemp = 0; intTemp < oj_CarList.Length; intTemp++)
        {
            oj_CarList[intTemp] = Resources.Load(Params.st_CarPathList[intTemp]);
        }

        oj_SmallCarList = new Object[Params.st_CarPathList.Length];
        for (int intTemp = 0; intTemp < oj_SmallCarList.Length; intTemp++)
        {
            oj_SmallCarList[intTemp] = Resources.Load(Params.st_SmallCarPathList[intTemp]);
        }

        // The rain circle prefab is loaded only in rain, so oj_RainCircle is not set here in other
        // weather.
        if (weatherSort == Params.WeatherSort.Rain)
        {
            oj_RainCircle = Resources.Load("Prefabs/Foregrounds/RainCircle");
        }
        
        // Three stage slots are filled from al_DiffStageList with different filters. Slots 0 and 2
        // never allow SubWay, rain removes Construction and Zoo, and wind removes FallingRock and
        // Construction. en_StageList must already have at least three elements, because it is
        // written by index.
        if (gameSort == Params.GameSort.Normal || gameSort == Params.GameSort.Boss)
        {
            //maintitle, map, item, event

            //스테이지(지형) sort
            // 예외상황 메트로는 타지 못함
            // 예외상황 보스 버스 퀘스트
            System.Collections.ArrayList ja_StageTemp = new System.Collections.ArrayList();
            for (int intTemp = 0; intTemp < al_DiffStageList.Count; intTemp++)
            {
                if ((Params.Stage)al_DiffStageList[intTemp] != Params.Stage.SubWay)
                {
                    if (weatherSort != Params.WeatherSort.Rain || ((Params.Stage)al_DiffStageList[intTemp] != Params.Stage.Construction && (Params.Stage)al_DiffStageList[intTemp] != Params.Stage.Zoo))
                    {
                        if(weatherSort != Params.WeatherSort.Wind || ((Params.Stage)al_DiffStageList[intTemp] != Params.Stage.FallingRock && (Params.Stage)al_DiffStageList[intTemp] !=  Params.Stage.Construction))
                        {
                            ja_StageTemp.Add((Params.Stage)al_DiffStageList[intTemp]);
                        }
                    }
                }
            }
            // The integer Random.Range excludes its max, so this draws 0 to Count+1, and the two
            // extra values fold onto index 0 (SideWalk). For example, with 3 candidates a draw of
            // 0 to 4 yields SideWalk for 0, 3 and 4, a 3/5 chance.
            int intTempRandom = Random.Range(0, ja_StageTemp.Count + 2);
            intTempRandom = intTempRandom >= ja_StageTemp.Count ? 0 : intTempRandom;
            en_StageList[0] = (Params.Stage)ja_StageTemp[intTempRandom];

            // Slot 1 is the only slot that can receive SubWay. Its filters are looser: rain
            // removes only Construction and wind removes only FallingRock.
            ja_StageTemp = new System.Collections.ArrayList();
            for (int intTemp = 0; intTemp < al_DiffStageList.Count; intTemp++)
            {
                if (weatherSort != Params.WeatherSort.Rain || (Params.Stage)al_DiffStageList[intTemp] != Params.Stage.Construction)
                {
                    if(weatherSort != Params.WeatherSort.Wind || (Params.Stage)al_DiffStageList[intTemp] != Params.Stage.FallingRock)
                    {
                        ja_StageTemp.Add((Params.Stage)al_DiffStageList[intTemp]);
                    }       
                }
            }
            intTempRandom = Random.Range(0, ja_StageTemp.Count + 2);
            // With more than one candidate, the two extra draws fold onto index 1 instead of 0.
            // For example, at rank -1 in clear weather there are 5 candidates and a draw of 0 to
            // 6, so FallingRock at index 1 gets 3/7. With a single candidate the result is forced
            // to 0.
            intTempRandom = ja_StageTemp.Count > 1 ? intTempRandom >= ja_StageTemp.Count ? 1 : intTempRandom : 0;
            en_StageList[1] = (Params.Stage)ja_StageTemp[intTempRandom];

            ja_StageTemp = new System.Collections.ArrayList();
            for (int intTemp = 0; intTemp < al_DiffStageList.Count; intTemp++)
            {
                if ((Params.Stage)al_DiffStageList[intTemp] != Params.Stage.SubWay)
                {
                    if (weatherSort != Params.WeatherSort.Rain || ((Params.Stage)al_DiffStageList[intTemp] != Params.Stage.Construction && (Params.Stage)al_DiffStageList[intTemp] != Params.Stage.Zoo))
                    {
                        if(weatherSort != Params.WeatherSort.Wind || ((Params.Stage)al_DiffStageList[intTemp] != Params.Stage.FallingRock && (Params.Stage)al_DiffStageList[intTemp] != Params.Stage.Construction))
                        {
                            ja_StageTemp.Add((Params.Stage)al_DiffStageList[intTemp]);
                        }
                    }
                }
            }

            // Slot 2 reuses the slot 0 filters but draws uniformly, with no extra weight on
            // SideWalk.
            intTempRandom = Random.Range(0, ja_StageTemp.Count);
            en_StageList[2] = (Params.Stage)ja_StageTemp[intTempRandom];

            // These fixed layouts replace the random picks for exact rank and EXE pairs and ignore
            // the weather filters. Each pair matches a gate above: rank 1 at 200 EXE is where
            // FallingRock unlocks, rank 2 at 0 EXE is SubWay, and rank 4 at 0 and 200 EXE are
            // Construction and Zoo.
            if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
            {
                en_StageList[0] = Params.Stage.FallingRock;
                en_StageList[1] = Params.Stage.SideWalk;
                en_StageList[2] = Params.Stage.SideWalk;
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0)
            {
                en_StageList[0] = Params.Stage.SideWalk;
                en_StageList[1] = Params.Stage.SubWay;
                en_StageList[2] = Params.Stage.SideWalk;
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0)
            {
                en_StageList[0] = Params.Stage.Construction;
                en_StageList[1] = Params.Stage.SideWalk;
                en_StageList[2] = Params.Stage.SideWalk;
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
            {
                en_StageList[0] = Params.Stage.Zoo;
                en_StageList[1] = Params.Stage.SideWalk;
                en_StageList[2] = Params.Stage.SideWalk;
            }
            else if ((saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && (saveData.getUserDevilkingData().it_UserDevilkingEXE == 200 || saveData.getUserDevilkingData().it_UserDevilkingEXE == 400 || saveData.getUserDevilkingData().it_UserDevilkingEXE == 600))
                || (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && (saveData.getUserDevilkingData().it_UserDevilkingEXE == 200 || saveData.getUserDevilkingData().it_UserDevilkingEXE == 400)))
            {
                en_StageList[0] = Params.Stage.SideWalk;
            }
        }

        // The cat obstacle prefab is loaded only when the stage has cats.
        if (stageData.it_CatCount > 0)
        {
            oj_CatObstacle = Resources.Load("Prefabs/Obstacles/CatObstacle");
        }

        oj_Column = Resources.Load("Prefabs/Obstacles/Column");

        // Second frame break, with the gauge at 50%.
        im_LoadingGage.fillAmount = 0.5f;
        yield return null;

        // 보물, 상자, 골드, 카운터 스프라이트 불러오기
        oj_TimeMachine = Resources.Load("Prefabs/Items/TimeMachine");
        oj_RandomBox = Resources.Load("Prefabs/Items/RandomBox");
        oj_GetItem = Resources.Load("Prefabs/Items/GetItem");
        oj_Bonus = Resources.Load("Prefabs/Items/Bonus");
        oj_Money = Resources.Load("Prefabs/Items/Money");

        // 유저, 비행기 스프라이트 준비
        MakeUser();

        im_LoadingGage.fillAmount = 0.75f;
        yield return null;

        // effect
        if (stageData.it_UserChrIdx != -1 && saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_ChrIdx == 3)
        {
            // 사이드암
            oj_Skill6Effect = Resources.Load("Prefabs/Users/Skill6Effect");
        }
        else if (stageData.it_UserChrIdx != -1 && saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_ChrIdx == 4)
        {
            oj_Skill7Effect = Resources.Load("Prefabs/Users/Skill7Effect");
        }

        if (gameSort == Params.GameSort.Versus)
        {
            // Versus replaces the stage list with a single entry, after the three-slot selection
            // above, which runs only for Normal and Boss.
            en_StageList = new Params.Stage[1];
            oj_SideWalk = Resources.Load("Prefabs/Grounds/PVESideWalk");
            oj_CrossWalk = Resources.Load("Prefabs/Grounds/PVECrossWalk");
            oj_Background = Resources.Load("Prefabs/Backgrounds/CityBackgroundNight");
            oj_MonsterGroup = Resources.Load("Prefabs/Monsters/MonsterGroup");

            // The array holds four opponents, and stageData.ja_YourList is placed into it by
            // index, so that list must not exceed four entries.
            EnermyControlList = new EnermyControl[4];

            YourData ydTemp;
            for (int intTemp = 0; intTemp < stageData.ja_YourList.Length; intTemp++)
            {
                ydTemp = stageData.ja_YourList[intTemp];
                GameObject goTemp = Instantiate(Resources.Load("Prefabs/Users/Enermy"), tf_Units) as GameObject;
                EnermyControlList[intTemp] = goTemp.GetComponent<EnermyControl>();
                EnermyControlList[intTemp].setData(ydTemp);
            }

            GameObject goBoss;
            // Four bosses are spawned, one for each Params.Boss value cast from 0 to 3. The fourth
            // setData argument takes 100, 200, 300 and 400 in turn. bossControl is left pointing
            // at the last one created.
            for (int intTemp = 0; intTemp < 4; intTemp++)
            {
                goBoss = Instantiate(Resources.Load(Params.getBossPath((Params.Boss)intTemp)), tf_Units) as GameObject;
                bossControl = goBoss.GetComponent<BossControl>();
                bossControl.setData(true, (Params.Boss)intTemp, -1, (intTemp + 1) * 100f, 400f, false, tf_Projectile, null, null, null);
            }
        }
        else if (gameSort == Params.GameSort.Normal || gameSort == Params.GameSort.Boss)
        {
            // PVE 에서 사용할 배경화면

            if (weatherSort == Params.WeatherSort.Rain)
            {
                // Rain tints the sun light; other weather leaves its color unchanged.
                SunLight.color = new Color32(193, 234, 234, 255);
            }

            if (roadSort == Params.RoadSort.Country)
            {
                // 국도
                if (bl_Night)
                {
                    // On country roads the second sidewalk and the crosswalk reuse the sidewalk
                    // prefab, so only the city roads have distinct variants.
                    oj_SideWalk = Resources.Load("Prefabs/Grounds/CountrySideWalkNight");
                    oj_SideWalk2 = Resources.Load("Prefabs/Grounds/CountrySideWalkNight");
                    oj_Background = Resources.Load("Prefabs/Backgrounds/CountryBackgroundNight");
                    oj_CrossWalk = Resources.Load("Prefabs/Grounds/CountrySideWalkNight");
                }
                else
                {
                    oj_SideWalk = Resources.Load("Prefabs/Grounds/CountrySideWalk");
                    oj_SideWalk2 = Resources.Load("Prefabs/Grounds/CountrySideWalk");
                    oj_Background = Resources.Load("Prefabs/Backgrounds/CountryBackground");
                    oj_CrossWalk = Resources.Load("Prefabs/Grounds/CountrySideWalk");
                }
            }
            else
            {
                // 기본 지형
                if (bl_Night)
                {
                    oj_SideWalk = Resources.Load("Prefabs/Grounds/SideWalkNight");
                    oj_SideWalk2 = Resources.Load("Prefabs/Grounds/SideWalkNight2");
                    oj_Background = Resources.Load("Prefabs/Backgrounds/CityBackgroundNight");
                    oj_CrossWalk = Resources.Load("Prefabs/Grounds/CrossWalkNight");
                }
                else
                {
                    oj_SideWalk = Resources.Load("Prefabs/Grounds/SideWalk");
                    oj_SideWalk2 = Resources.Load("Prefabs/Grounds/SideWalk2");
                    oj_Background = Resources.Load("Prefabs/Backgrounds/CityBackground");
                    oj_CrossWalk = Resources.Load("Prefabs/Grounds/CrossWalk1");
                }
            }
            oj_SubwayWalk = Resources.Load("Prefabs/Grounds/SubwayWalk");
            oj_SubwayIn = Resources.Load("Prefabs/Buildings/SubwayIn");
            oj_SubwayOut = Resources.Load("Prefabs/Buildings/SubwayOut");
            oj_BBCompanyIn = Resources.Load("Prefabs/Buildings/BBCompanyIn");
            oj_BBCompanyOut = Resources.Load("Prefabs/Buildings/BBCompanyOut");
            oj_TicketBarrier = Resources.Load("Prefabs/Buildings/TicketBarrier");
            oj_BossSideWalk = Resources.Load("Prefabs/Grounds/BossSideWalk");
            oj_BonusSideWalk = Resources.Load("Prefabs/Grounds/BonusSideWalk");
            


            //PVE 에 쓰이는 보스
            if (gameSort == Params.GameSort.Boss)
            {
                // The run's boss is created inactive. Its callbacks route camera and UI triggers,
                // and the success call, back into this manager.
                GameObject goTemp = Instantiate(Resources.Load(Params.getBossPath((Params.Boss)stageData.it_BossSort)), tf_Units) as GameObject;
                goTemp.gameObject.SetActive(false);
                bossControl = goTemp.GetComponent<BossControl>();
                bossControl.setData(false, (Params.Boss)stageData.it_BossSort, it_BossHP, 20f, 20f, true, tf_Projectile,
                delegate (string st_Trigger)
                {
                    CameraControl(st_Trigger);
                }, delegate (string st_Trigger)
                {
                    UIControl(st_Trigger);
                }, delegate ()
                {
                    SuccessRun();
                });
                // 보스hp이미지 설정
                im_BossHPImage.sprite = Resources.Load(Params.getBossHPPath((Params.Boss)stageData.it_BossSort), typeof(Sprite)) as Sprite;

                // Boss runs draw the tunnel and pigeon map from 0 to Length-2, so the last map
                // never gets them. With three stages this is 0 or 1, while other runs draw 0 to 2.
                it_TunnelMapPos = Random.Range(0, en_StageList.Length - 1);
                it_PigeonMapPos = Random.Range(0, en_StageList.Length - 1);
            } 
            else
            {
                it_TunnelMapPos = Random.Range(0, en_StageList.Length);
                it_PigeonMapPos = Random.Range(0, en_StageList.Length);
            }
            // The X position keeps a margin of twice the user's max speed from each end of one map
            // of it_MapCount*20 units. For example, max speed 10 and it_MapCount 5 give 20 to 80.
            // This reads userControl, so it must come after the user is set up.
            fl_TunnelXPos = Random.Range(userControl.getMaxSpeed() * 2, stageData.it_MapCount * 20f - userControl.getMaxSpeed() * 2);
            fl_PigeonXPos = Random.Range(userControl.getMaxSpeed() * 2, stageData.it_MapCount * 20f - userControl.getMaxSpeed() * 2);
        }
        else if (gameSort == Params.GameSort.AngelCom)
        {
            // AngelCom loads its hallway prefabs, the angel, the skill zone and both skill
            // effects, whatever character is played.
            oj_AngelHallwayList = new Object[Params.st_AngelHallwayPathList.Length];
            for (int intTemp = 0; intTemp < Params.st_AngelHallwayPathList.Length; intTemp++)
            {
                oj_AngelHallwayList[intTemp] = Resources.Load(Params.st_AngelHallwayPathList[intTemp]);
            }
            oj_AngelBossHallway = Resources.Load(Params.st_AngelBossHallWayPath);
            oj_Angel = Resources.Load("Prefabs/People/Angel");
            oj_SkillZone = Resources.Load("Prefabs/Foregrounds/SkillZone");
            oj_Skill6Effect = Resources.Load("Prefabs/Users/Skill6Effect");
            oj_Skill7Effect = Resources.Load("Prefabs/Users/Skill7Effect");
        }

        // NextStage Setting
        am_NextStage.GetComponent<NextStageControl>().setCallMakeStage(delegate ()
        {
            StartCoroutine("MakeStage");
        }, delegate ()
        {
            StartRun();
        }, delegate ()
        {
            VisibleResult();
        }, delegate ()
        {
            SetResult();
        });

        // When it_UserTutorialWatch is 1, the run is forced to Normal with a single stage, and the
        // move, fever and skill controls are disabled and hidden. This happens after the assets
        // for the original mode have already been loaded.
        it_UserTutorialWatch = saveData.getUserData().it_UserTutorialWatch;
        if (it_UserTutorialWatch == 1)
        {
            gameSort = Params.GameSort.Normal;
            en_StageList = new Params.Stage[1];
            setEnableMoveUp(false);
            setEnableMoveDown(false);
            tf_MoveUp.gameObject.SetActive(false);
            tf_MoveDown.gameObject.SetActive(false);
            go_Fever.SetActive(false);
            tf_Skill.gameObject.SetActive(false);
        }

        // The timer text shows the whole seconds of fl_Time, then the part of ChangFloatToTime's
        // output after its first '.', in a smaller size. It relies on that output containing a
        // '.'.
        System.Text.StringBuilder st_Time = new System.Text.StringBuilder();
        st_Time.Append((int)fl_Time);
        st_Time.Append(" <size=55>");
        st_Time.Append(ChangFloatToTime(fl_Time).Split('.')[1]);
        st_Time.Append("</size>");
        tx_Time.text = st_Time.ToString();

        im_LoadingGage.fillAmount = 1f;

        // Elapsed milliseconds since the start of loading.
        long lg_UseTime = Util.currentTimeMillis() - lg_StartTime;

        // The loading screen stays up for at least three seconds in total. For example, 1200 ms of
        // work waits a further 1.8 s, while 3500 ms only yields one frame.
        if(lg_UseTime < 3000)
        {
            yield return new WaitForSeconds((3000 - lg_UseTime) / 1000f);
        }
        else
        {
            yield return null;
        }

        // MakeStage is started by name, and only after every prefab and list above has been
        // prepared.
        StartCoroutine("MakeStage");
    }
}
