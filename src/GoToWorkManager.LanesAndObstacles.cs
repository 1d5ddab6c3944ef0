/*
 * Handles the lane buttons and tap-hit effects, and spawns everything placed along the road: angel
 * gate sections, manholes, pigeons, tunnels and bonus money. The Make methods are meant to be
 * polled repeatedly. Each compares the player's x against a stored "next position" field and, once
 * the player is close enough, instantiates prefabs and pushes that field forward.
 * MakeAngelObstacle works as a two-stage state machine: a call with no section open picks a
 * section kind and may spawn it whole, while later calls emit one row per call until the section's
 * end is reached. In bonus mode, MakeManhole records each bonus manhole's lane in
 * al_BonusMoneyList and MakeMoney reads that list to place coins, so bonus manholes must be
 * spawned ahead of the coins.
 */
using System.Collections;
using UnityEngine;

public partial class GoToWorkManager : MonoBehaviour
{
    #region OnClick
    /// <summary>
    /// 위 라인으로 이동
    /// </summary>
    public void OnClickMoveUp()
    {
        // The whole handler, click sound included, does nothing while the up button is disabled.
        if (bl_MoveUp)
        {
            audioControl.PlayButtonClick();

            // For a tutorial viewer at tutorial step 3 or 5, this click starts the run: it hides
            // the blocking overlay and disables both lane buttons before the move below is
            // applied.
            if (it_UserTutorialWatch == 1)
            {   // 튜토리얼 시청 유저
                if (it_UserTutorialSort == 3 || it_UserTutorialSort == 5)
                {
                    bl_Run = true;
                    tf_Block.gameObject.SetActive(false);
                    setEnableMoveUp(false);
                    setEnableMoveDown(false);
                }
            }

            // The lane change and button animation happen only while running, so before the run
            // starts (outside the tutorial steps above) a click only plays the sound.
            if (bl_Run)
            {
                userControl.UpZPos();
                tf_MoveUp.GetComponent<Animator>().SetTrigger("Click");
            }
        }
    }
    /// <summary>
    /// Mirror of OnClickMoveUp for the lower lane, with the same enable check and the same tutorial
    /// start step.
    /// </summary>
    public void OnClickMoveDown()
    {
        if (bl_MoveDown)
        {
            audioControl.PlayButtonClick();

            if (it_UserTutorialWatch == 1)
            {   // 튜토리얼 시청 유저
                if (it_UserTutorialSort == 3 || it_UserTutorialSort == 5)
                {
                    bl_Run = true;
                    tf_Block.gameObject.SetActive(false);
                    setEnableMoveUp(false);
                    setEnableMoveDown(false);
                }
            }

            if (bl_Run)
            {
                userControl.DownZPos();
                tf_MoveDown.GetComponent<Animator>().SetTrigger("Click");
            }
        }
    }
    /// <summary>
    /// 부딪힘 효과 발생 시 효과에 따른 상태 변화
    /// </summary>
    public void OnTouchHitRepeat()
    {
        // Plays the hit sound and spawns a hit effect on every call, then applies the hit to a
        // tunnel or the golden goblin if the player is at one.
        audioControl.SubPlayEffectSound(Params.AudioClip.Hit);

        // The clone keeps its prefab position under go_HitRepeat unless a touch or a fresh mouse
        // press is found below.
        GameObject go_CloneHit = Instantiate(oj_TouchHit, go_HitRepeat.transform) as GameObject;
        if (Input.touchCount > 0)
        {
            // Uses the most recent touch. The viewport point (0..1 on each axis) is scaled by
            // v2_ScreenSize and shifted by half, giving a position centred on the parent. With a
            // size of 1080 x 1920, viewport (0.5, 0.5) maps to (0, 0) and (1, 1) maps to (540,
            // 960).
            Vector2 viewportPoint = Camera.main.ScreenToViewportPoint(Input.GetTouch(Input.touchCount - 1).position);
            viewportPoint = new Vector2(viewportPoint.x * v2_ScreenSize.x - v2_ScreenSize.x / 2, viewportPoint.y * v2_ScreenSize.y - v2_ScreenSize.y / 2);
            go_CloneHit.transform.localPosition = viewportPoint;
        }
        else if (Input.GetMouseButtonDown(0))
        {
            // Mouse fallback used when there is no touch, with the same viewport-to-centred
            // conversion as the touch branch.
            Vector2 viewportPoint = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            viewportPoint = new Vector2(viewportPoint.x * v2_ScreenSize.x - v2_ScreenSize.x / 2, viewportPoint.y * v2_ScreenSize.y - v2_ScreenSize.y / 2);
            go_CloneHit.transform.localPosition = viewportPoint;
        }

        // The tunnel takes priority, and the goblin is hit only when the player is not in a
        // tunnel. If neither applies, only the sound and effect happen.
        if (userControl.isTunnel())
        {   // 터널 이동
            userControl.TunnelMove();
        }
        else if (userControl.isGoldGoblin())
        {   // 황금 고블린 타격
            userControl.HitGoldGoblin();
            goldGoblinControl.Hit();
        }
    }
    #endregion

    #region 오브젝트 생성
    /// <summary>
    /// 천사 틀 구간 오브젝트 생성
    /// <para/> 코드에서 사용되는 주요 변수 설명
    /// <para/> fl_AngelObstaclePos : 다음 천사 틀 구간 생성 위치
    /// </summary>
    public void MakeAngelObstacle()
    {
        // Difficulties that are multiples of 5 (0, 5, 10, ...) get no gate sections at all, and
        // the list cleanup below is skipped as well.
        if (stageData.it_Difficulty % 5 == 0) { return; }

        // 오브젝트 체크
        for (int i = al_AngelObstacleList.Count - 1; i >= 0; i--)
        {
            // The loop walks backwards so that RemoveAt does not shift entries that have not been
            // visited yet.
            var go = (GameObject)al_AngelObstacleList[i];
            if (go != null)
            {
                // Objects more than 20 units behind the player are destroyed and dropped from
                // tracking.
                if (go.transform.localPosition.x < userControl.transform.localPosition.x - 20f)
                {   // 플레이어 후방 20 지난 오브젝트 제거
                    al_AngelObstacleList.RemoveAt(i);
                    Destroy(go);
                    continue;
                }
            }
            // Unity's overloaded null check also matches objects destroyed elsewhere, so their
            // stale entries are pruned here.
            if (go == null)
            {   // 이미 파괴된 오브젝트
                al_AngelObstacleList.RemoveAt(i);
            }
        }

        // 스킬 구간 끝 체크
        if (userControl.getXPos() > fl_SkillFinishPos)
        {
            // -1 marks "no skill zone pending". The weighted draw below uses its full range only
            // when this is -1 and the player has mana to spare.
            fl_SkillFinishPos = -1f;
        }

        // 천사 틀 구간 생성 부분
        if (angelObstacleSort == Params.AngelObstacleSort.None)
        {
            // A new section opens only when none is in progress (sort None) and the next section
            // start is less than 10 units ahead of the player.
            if (fl_AngelObstaclePos < userControl.transform.localPosition.x + 10f)
            {   // 플레이어 전방 천사 틀 구간 10에서 생성
                // No section opens in the last 20 units of the map, which spans it_MapCount × 20.
                // With 10 maps, no section opens once the player passes x = 180.
                if (userControl.transform.localPosition.x < stageData.it_MapCount * 20f - 20f)
                {   // 맵 끝 20 이전까지만 생성
                    // A pending skill request overrides the random draw and is consumed here, so
                    // each request yields one skill section.
                    if (bl_AngelSkillUse)
                    {
                        angelObstacleSort = Params.AngelObstacleSort.Skill;
                        bl_AngelSkillUse = false;
                    }
                    else
                    {
                        // Weighted random pick. The draw spans 0..589 when no skill zone is
                        // pending and the player's mana exceeds the current skill's cost.
                        // Otherwise the top of the range is reduced by the weight at index 5.
                        int it_Rand = UnityEngine.Random.Range(0, 590 - (fl_SkillFinishPos == -1f && userControl.getMana() - Params.getSkillMana(userControl.getSkillIdx()) > 0 ? 0 : Params.it_AngelObstacleWeightList[5]));
                        int it_Index = 0;
                        // Walks the weights cumulatively: while the draw is greater than the
                        // current weight, the draw is reduced by that weight and the index
                        // advances. With first weights of 200 and 150, a draw of 260 becomes 60 at
                        // index 1 and stops there. A draw of exactly 200 stays at index 0 because
                        // the test is strict.
                        for (int i = 0; i < Params.it_AngelObstacleWeightList.Length; i++)
                        {
                            if (it_Rand > Params.it_AngelObstacleWeightList[i])
                            {
                                it_Rand -= Params.it_AngelObstacleWeightList[i];
                                it_Index++;
                            }
                            else { break; }
                        }
                        // The index is cast straight to the section enum, so the order of
                        // it_AngelObstacleWeightList must match the enum's value order.
                        angelObstacleSort = (Params.AngelObstacleSort)it_Index;
                    }

                    // Spacing before the new section shrinks by 0.1 × maxSpeed every 3 difficulty
                    // levels, using integer division. Difficulty 7 gives 7/3 = 2, so the spacing
                    // is 0.5 × maxSpeed. The floor below holds it at 0.2 × maxSpeed from
                    // difficulty 15 upward.
                    float fl_XGap = userControl.getMaxSpeed() * (0.7f - (stageData.it_Difficulty / 3 * 0.1f));
                    if (fl_XGap < userControl.getMaxSpeed() * 0.2f)
                    {
                        fl_XGap = userControl.getMaxSpeed() * 0.2f;
                    }
                    // fl_AngelObstaclePos now holds the x where this section starts. Each case
                    // below spawns from there and then advances it to the section's end.
                    fl_AngelObstaclePos += fl_XGap;

                    // 천사 틀 구간 통과하는 부분 랜덤 선정
                    ArrayList temp_List = new ArrayList();
                    // Candidate open lanes exclude the previous one, so two sections in a row
                    // never leave the same lane free. If it_PassPos is outside 0..2, all three
                    // lanes are candidates.
                    for (int i = 0; i < 3; i++)
                    {
                        if (it_PassPos != i) { temp_List.Add(i); }
                    }
                    it_PassPos = (int)temp_List[UnityEngine.Random.Range(0, temp_List.Count)];

                    switch (angelObstacleSort)
                    {
                        #region 일반 천사 틀
                        // A single gate row: obstacles on the two lanes other than the open one,
                        // after which the section is finished immediately.
                        case Params.AngelObstacleSort.Normal:
                            for (int i = 0; i < 3; i++)
                            {
                                if (i != it_PassPos)
                                {   // 패스 지점 예외
                                    // An int Range excludes its upper bound 2, so the prefab index
                                    // is 0 or 1. When difficulty / 5 % 3 is 2 (difficulty 10 to
                                    // 14, 25 to 29, ...), only prefab 1 is used. The first setData
                                    // argument is true exactly when prefab 1 is chosen.
                                    int it_Rand = UnityEngine.Random.Range(stageData.it_Difficulty / 5 % 3 == 2 ? 1 : 0, 2);
                                    GameObject go_Obstacle = Instantiate(oj_AngelObstacleList[it_Rand], tf_Obstacles) as GameObject;
                                    go_Obstacle.GetComponent<AngelObstacleControl>().setData(it_Rand == 0 ? false : true, fl_AngelObstaclePos, i, (int it_AddFever) =>
                                    {
                                        // The obstacle reports fever gains back through this
                                        // callback.
                                        AddFever(it_AddFever);
                                    });
                                    al_AngelObstacleList.Add(go_Obstacle);
                                }
                            }
                            angelObstacleSort = Params.AngelObstacleSort.None;
                            break;
                        #endregion
                        #region 맨홀
                        // The manhole sits on the open lane. The sort stays Manhole, so the row
                        // stage below fills the section with obstacles on every lane.
                        case Params.AngelObstacleSort.Manhole:
                            GameObject go_Manhole = Instantiate(oj_Manhole, tf_Obstacles) as GameObject;
                            go_Manhole.GetComponent<ManholeControl>().setData(fl_AngelObstaclePos, it_PassPos);
                            al_AngelObstacleList.Add(go_Manhole);

                            it_AngelIndex = 0;
                            // The row gap is 0.75 × maxSpeed and the section end is two gaps
                            // ahead, so the row stage normally emits two obstacle rows, at start +
                            // gap and start + 2 × gap.
                            fl_AngelMakeGap = 0.5f * userControl.getMaxSpeed() * 1.5f;
                            fl_AngelMakeXPos = fl_AngelObstaclePos;
                            fl_AngelObstaclePos += fl_AngelMakeGap * 2;
                            break;
                        #endregion
                        #region 미니 피버
                        // Mini fever: a colleague on the open lane, plus three rows of gates in
                        // which the open lane holds an angel.
                        case Params.AngelObstacleSort.MiniFever:
                            GameObject go_Peo = Instantiate(oj_Colleague, tf_Colleagues) as GameObject;
                            // Picks the character two places after it_ChrOrder, wrapping once past
                            // the end. With 3 characters and it_ChrOrder 2, the index is 4 - 3 =
                            // 1.
                            int it_Index = stageData.it_ChrOrder + 2 >= stageData.ja_ChrOrderList.Length
                                        ? stageData.it_ChrOrder + 2 - stageData.ja_ChrOrderList.Length : stageData.it_ChrOrder + 2;
                            // Character ids are shifted by 1 when cast to UserSort. Skill triggers
                            // from the colleague are forwarded to SkillEffect.
                            go_Peo.GetComponent<ColleagueControl>().setData((Params.UserSort)(stageData.ja_ChrOrderList[it_Index].it_ChrIdx + 1), fl_AngelObstaclePos, it_PassPos, (int it_SkillIdx, int it_EffectState) =>
                            {
                                SkillEffect(it_SkillIdx, it_EffectState);
                            });
                            al_AngelObstacleList.Add(go_Peo);

                            // Rows i = 0..2 sit at start + (0.2, 0.3, 0.4) × maxSpeed × 2.5, and
                            // lanes j = 0..2 are filled across each row. The open lane gets an
                            // angel and the other lanes get gate obstacles, drawn as in the Normal
                            // case.
                            for (int i = 0; i < 3; i++)
                            {
                                for (int j = 0; j < 3; j++)
                                {
                                    if (j == it_PassPos)
                                    {
                                        GameObject go = Instantiate(oj_Angel, tf_Characters) as GameObject;
                                        go.GetComponent<AngelControl>().setData(Params.AngelSort.Angel1, fl_AngelObstaclePos + (0.2f + (0.1f * i)) * userControl.getMaxSpeed() * 2.5f, j, (int it_AddFever) =>
                                        {
                                            AddFever(it_AddFever);
                                        },
                                        () =>
                                        {
                                            // Collecting an angel adds 2 to the combo.
                                            AddCombo(2);
                                        });
                                        go.GetComponent<AngelControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
                                        al_AngelObstacleList.Add(go);
                                    }
                                    else
                                    {
                                        int it_Rand = UnityEngine.Random.Range(stageData.it_Difficulty / 5 % 3 == 2 ? 1 : 0, 2);
                                        GameObject go_Obstacle = Instantiate(oj_AngelObstacleList[it_Rand], tf_Obstacles) as GameObject;
                                        go_Obstacle.GetComponent<AngelObstacleControl>().setData(it_Rand == 0 ? false : true, fl_AngelObstaclePos + (0.2f + (0.1f * i)) * userControl.getMaxSpeed() * 2.5f, j, (int it_AddFever) =>
                                        {
                                            AddFever(it_AddFever);
                                        });
                                        go_Obstacle.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + j;
                                        al_AngelObstacleList.Add(go_Obstacle);
                                    }
                                }
                            }
                            // The section end is 0.5 × maxSpeed × 2.5 past the start, one 0.1 step
                            // beyond the last row. The section is complete, so the sort returns to
                            // None.
                            fl_AngelObstaclePos += 0.5f * userControl.getMaxSpeed() * 2.5f;
                            angelObstacleSort = Params.AngelObstacleSort.None;
                            break;
                        #endregion
                        #region 터널
                        // A tunnel on the open lane, followed by a long stretch of rows filled by
                        // the row stage.
                        case Params.AngelObstacleSort.Tunnel:
                            GameObject go_Tunnel = Instantiate(oj_Tunnel, tf_Items) as GameObject;
                            go_Tunnel.GetComponent<TunnelControl>().setData(fl_AngelObstaclePos, it_PassPos);
                            al_AngelObstacleList.Add(go_Tunnel);

                            // (r^10 - 1) / (r - 1) with r = 5/6 is the sum 1 + r + ... + r^9,
                            // about 5.03, so the length is about 90.6 × 4 × maxSpeed ×
                            // fixedDeltaTime. At a fixed step of 0.02 that is about 7.2 ×
                            // maxSpeed, or roughly 15 rows at the 0.5 × maxSpeed gap.
                            float fl_TunnelGap = userControl.getMaxSpeed() * 4 * Time.fixedDeltaTime * (Mathf.Pow(5f / 6, 10) - 1f) / (-1f / 6) * 6 * 3;
                            it_AngelIndex = 0;
                            fl_AngelMakeGap = userControl.getMaxSpeed() * 0.5f;
                            fl_AngelMakeXPos = fl_AngelObstaclePos;
                            fl_AngelObstaclePos += fl_TunnelGap;
                            break;
                        #endregion
                        #region 비둘기
                        case Params.AngelObstacleSort.Pigeon:
                            GameObject go_Pigeon = Instantiate(oj_Pigeon, tf_Items) as GameObject;
                            go_Pigeon.GetComponent<PigeonControl>().setData(fl_AngelObstaclePos, it_PassPos);
                            al_AngelObstacleList.Add(go_Pigeon);

                            // The pigeon section is 7.5 × maxSpeed long with rows every 0.5 ×
                            // maxSpeed, giving about 15 rows of random angels and obstacles.
                            float fl_PigeonGap = userControl.getMaxSpeed() * 7.5f;
                            it_AngelIndex = 0;
                            fl_AngelMakeGap = userControl.getMaxSpeed() * 0.5f;
                            fl_AngelMakeXPos = fl_AngelObstaclePos;
                            fl_AngelObstaclePos += fl_PigeonGap;
                            break;
                        #endregion
                        #region 스킬
                        case Params.AngelObstacleSort.Skill:
                            // fl_SkillPos records where the skill zone starts. The zone object is
                            // placed on the middle lane's z.
                            fl_SkillPos = fl_AngelObstaclePos;

                            GameObject go_Skill = Instantiate(oj_SkillZone, tf_Foregrounds) as GameObject;
                            go_Skill.transform.localPosition = new Vector3(fl_AngelObstaclePos, 0.01f, Params.fl_ZPosList[1]);
                            // Skills 0, 3 and 4 spawn one row of angels across all lanes right
                            // away and close the section. The other skills set a row gap and an
                            // end position and leave the sort as Skill, so the row stage builds
                            // them.
                            switch (userControl.getSkillIdx())
                            {
                                // 슈퍼 점프
                                case 0:
                                    fl_AngelObstaclePos += userControl.getMaxSpeed() * 0.5f;
                                    for (int i = 0; i < 3; i++)
                                    {
                                        GameObject go = Instantiate(oj_Angel, tf_Characters) as GameObject;
                                        go.GetComponent<AngelControl>().setData(Params.AngelSort.Angel1, fl_AngelObstaclePos, i, (int it_AddFever) =>
                                        {
                                            AddFever(it_AddFever);
                                        },
                                        () =>
                                        {
                                            AddCombo(2);
                                        });
                                        go.GetComponent<AngelControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
                                        al_AngelObstacleList.Add(go);
                                    }
                                    angelObstacleSort = Params.AngelObstacleSort.None;
                                    break;
                                // 슈퍼 스피드
                                case 1:
                                    it_AngelIndex = 0;
                                    // Gap = maxSpeed × 8 × 10 / 60 × 0.5 ≈ 0.667 × maxSpeed, with
                                    // two gaps to the end. The row stage therefore makes two rows:
                                    // obstacles on every lane, then angels on every lane.
                                    fl_AngelMakeGap = userControl.getMaxSpeed() * 8f * 10 / 60f * 0.5f;
                                    fl_AngelMakeXPos = fl_AngelObstaclePos;
                                    fl_AngelObstaclePos += fl_AngelMakeGap * 2;
                                    break;
                                // 슈퍼 파워
                                case 2:
                                    it_AngelIndex = 0;
                                    fl_AngelMakeGap = userControl.getMaxSpeed() * 0.5f;
                                    fl_AngelMakeXPos = fl_AngelObstaclePos;
                                    // 3 × maxSpeed at a 0.5 × maxSpeed gap gives about six rows.
                                    // Skill 2 has no branch of its own in the row stage, so these
                                    // rows use the random angel-or-obstacle fill.
                                    fl_AngelObstaclePos += userControl.getMaxSpeed() * 3;
                                    break;
                                // 통찰력
                                case 3:
                                    // The row is placed maxSpeed × 0.8 × 50 / 60 / 2 = maxSpeed /
                                    // 3 ahead of the zone start.
                                    fl_AngelObstaclePos += userControl.getMaxSpeed() * 4 / 5f * 50 / 60f / 2;
                                    for (int i = 0; i < 3; i++)
                                    {
                                        GameObject go = Instantiate(oj_Angel, tf_Characters) as GameObject;
                                        go.GetComponent<AngelControl>().setData(Params.AngelSort.Angel1, fl_AngelObstaclePos, i, (int it_AddFever) =>
                                        {
                                            AddFever(it_AddFever);
                                        },
                                        () =>
                                        {
                                            AddCombo(2);
                                        });
                                        go.GetComponent<AngelControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
                                        al_AngelObstacleList.Add(go);
                                    }
                                    angelObstacleSort = Params.AngelObstacleSort.None;
                                    break;
                                // 전방 주시
                                case 4:
                                    fl_AngelObstaclePos += userControl.getMaxSpeed() * 0.5f;
                                    for (int i = 0; i < 3; i++)
                                    {
                                        GameObject go = Instantiate(oj_Angel, tf_Characters) as GameObject;
                                        go.GetComponent<AngelControl>().setData(Params.AngelSort.Angel1, fl_AngelObstaclePos, i, (int it_AddFever) =>
                                        {
                                            AddFever(it_AddFever);
                                        },
                                        () =>
                                        {
                                            AddCombo(2);
                                        });
                                        go.GetComponent<AngelControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
                                        al_AngelObstacleList.Add(go);
                                    }
                                    angelObstacleSort = Params.AngelObstacleSort.None;
                                    break;
                                // 자기장
                                case 5:
                                    // An int Range(0, 2) yields 0 or 1, so the angel lane for this
                                    // skill is lane 0 or 1 and never lane 2. The gap is a fixed
                                    // 2.5 units, giving three rows.
                                    it_AngelSkillPos = UnityEngine.Random.Range(0, 2);
                                    it_AngelIndex = 0;
                                    fl_AngelMakeGap = 2.5f;
                                    fl_AngelMakeXPos = fl_AngelObstaclePos;
                                    fl_AngelObstaclePos += fl_AngelMakeGap * 3;
                                    break;
                                // 배려
                                case 6:
                                    // Three rows, each with angels on every lane (see the row
                                    // stage).
                                    it_AngelIndex = 0;
                                    fl_AngelMakeGap = userControl.getMaxSpeed() * 0.5f;
                                    fl_AngelMakeXPos = fl_AngelObstaclePos;
                                    fl_AngelObstaclePos += fl_AngelMakeGap * 3;
                                    break;
                                // 순서 파괴
                                case 7:
                                    it_AngelIndex = 0;
                                    fl_AngelMakeGap = userControl.getMaxSpeed() * 0.5f;
                                    fl_AngelMakeXPos = fl_AngelObstaclePos;
                                    fl_AngelObstaclePos += fl_AngelMakeGap * 3;
                                    break;
                                // 갓 스피드
                                case 8:
                                    it_AngelIndex = 0;
                                    // Same layout as skill 1: an obstacle row, then an angel row.
                                    fl_AngelMakeGap = userControl.getMaxSpeed() * 8f * 10 / 60f * 0.5f;
                                    fl_AngelMakeXPos = fl_AngelObstaclePos;
                                    fl_AngelObstaclePos += fl_AngelMakeGap * 2;
                                    break;
                                // 반사 신경
                                case 9:
                                    it_AngelSkillPos = UnityEngine.Random.Range(0, 2);
                                    it_AngelIndex = 0;
                                    // A gap of 0.375 × maxSpeed over three rows, with the angel
                                    // lane chosen as for skill 5.
                                    fl_AngelMakeGap = userControl.getMaxSpeed() * 3 / 4f * 0.5f;
                                    fl_AngelMakeXPos = fl_AngelObstaclePos;
                                    fl_AngelObstaclePos += fl_AngelMakeGap * 3;
                                    break;
                            }
                            // End of the skill zone. Until the player passes it, the weighted draw
                            // above uses its reduced range.
                            fl_SkillFinishPos = fl_AngelObstaclePos;
                            break;
                        #endregion
                        // A Fever draw spawns nothing and leaves the sort as Fever, so the None
                        // check above stops this method from opening sections until the sort is
                        // set back to None.
                        case Params.AngelObstacleSort.Fever:
                            break;
                    }
                    // Returning here means the row stage never runs in the same call that opened a
                    // section.
                    return;
                }
            }
        }

        // 천사 틀 구간 세부 오브젝트 생성
        if (fl_AngelMakeXPos != -1f)
        {
            // Row stage: emits at most one row per call, once the next row position is within 10
            // units ahead, and never in the last 20 units of the map.
            if (fl_AngelMakeXPos < userControl.transform.localPosition.x + 10f)
            {
                if (userControl.transform.localPosition.x < stageData.it_MapCount * 20f - 20f)
                {
                    // The position is advanced before spawning, so the first row lands one gap
                    // after the section start.
                    fl_AngelMakeXPos += fl_AngelMakeGap;
                    #region Make
                    #region 스킬
                    // For skills 1 and 8, the first row (it_AngelIndex 0) is obstacles on every
                    // lane, and every later row is angels.
                    if (angelObstacleSort == Params.AngelObstacleSort.Skill
                        && (userControl.getSkillIdx() == 1 || userControl.getSkillIdx() == 8))
                    {   // 일반 장애물 재생성
                        if (it_AngelIndex == 0)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                int it_Rand = UnityEngine.Random.Range(stageData.it_Difficulty / 5 % 3 == 2 ? 1 : 0, 2);
                                GameObject go_Obstacle = Instantiate(oj_AngelObstacleList[it_Rand], tf_Obstacles) as GameObject;
                                go_Obstacle.GetComponent<AngelObstacleControl>().setData(it_Rand == 0 ? false : true, fl_AngelMakeXPos, i, (int it_AddFever) =>
                                {
                                    AddFever(it_AddFever);
                                });
                                // The position passed to setData is overwritten by an explicit
                                // local position on the lane's z from Params.fl_ZPosList.
                                go_Obstacle.transform.localPosition = new Vector3(fl_AngelMakeXPos, 0, Params.fl_ZPosList[i]);
                                go_Obstacle.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + i;
                                al_AngelObstacleList.Add(go_Obstacle);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                GameObject go = Instantiate(oj_Angel, tf_Characters) as GameObject;
                                go.GetComponent<AngelControl>().setData(Params.AngelSort.Angel1, fl_AngelMakeXPos, i, (int it_AddFever) =>
                                {
                                    AddFever(it_AddFever);
                                },
                                    () =>
                                    {
                                        AddCombo(2);
                                    });
                                go.GetComponent<AngelControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
                                al_AngelObstacleList.Add(go);
                            }
                        }
                    }
                    else if (angelObstacleSort == Params.AngelObstacleSort.Skill
                        && (userControl.getSkillIdx() == 6 || userControl.getSkillIdx() == 7))
                    {   // 천사만 생성
                        // For skills 6 and 7, every row has angels on all three lanes.
                        for (int i = 0; i < 3; i++)
                        {
                            GameObject go = Instantiate(oj_Angel, tf_Characters) as GameObject;
                            go.GetComponent<AngelControl>().setData(Params.AngelSort.Angel1, fl_AngelMakeXPos, i, (int it_AddFever) =>
                            {
                                AddFever(it_AddFever);
                            },
                            () =>
                            {
                                AddCombo(2);
                            });
                            go.GetComponent<AngelControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
                            al_AngelObstacleList.Add(go);
                        }
                    }
                    else if (angelObstacleSort == Params.AngelObstacleSort.Skill
                        && (userControl.getSkillIdx() == 5 || userControl.getSkillIdx() == 9))
                    {   // 특정 라인 일부 천사 생성
                        // For skills 5 and 9, angels appear only on lane it_AngelSkillPos, with
                        // gate obstacles on the other two lanes.
                        for (int i = 0; i < 3; i++)
                        {
                            if (i == it_AngelSkillPos)
                            {
                                GameObject go = Instantiate(oj_Angel, tf_Characters) as GameObject;
                                go.GetComponent<AngelControl>().setData(Params.AngelSort.Angel1, fl_AngelMakeXPos, i, (int it_AddFever) =>
                                {
                                    AddFever(it_AddFever);
                                },
                                    () =>
                                    {
                                        AddCombo(2);
                                    });
                                go.GetComponent<AngelControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
                                al_AngelObstacleList.Add(go);
                            }
                            else
                            {
                                int it_Rand = UnityEngine.Random.Range(stageData.it_Difficulty / 5 % 3 == 2 ? 1 : 0, 2);
                                GameObject go_Obstacle = Instantiate(oj_AngelObstacleList[it_Rand], tf_Obstacles) as GameObject;
                                go_Obstacle.GetComponent<AngelObstacleControl>().setData(it_Rand == 0 ? false : true, fl_AngelMakeXPos, i, (int it_AddFever) =>
                                {
                                    AddFever(it_AddFever);
                                });
                                al_AngelObstacleList.Add(go_Obstacle);
                            }
                        }
                    }
                    #endregion
                    else if (angelObstacleSort == Params.AngelObstacleSort.Manhole)
                    {   // 모든 라인 장애물 생성
                        for (int i = 0; i < 3; i++)
                        {
                            // Manhole rows use prefab indices 2 to 4 (the int upper bound is
                            // exclusive), so oj_AngelObstacleList needs at least five entries.
                            int it_Rand = UnityEngine.Random.Range(2, 5);
                            GameObject go_Obstacle = Instantiate(oj_AngelObstacleList[it_Rand], tf_Obstacles) as GameObject;
                            go_Obstacle.GetComponent<AngelObstacleControl>().setData(it_Rand == 0 ? false : true, fl_AngelMakeXPos, i, (int it_AddFever) =>
                            {
                                AddFever(it_AddFever);
                            });
                            al_AngelObstacleList.Add(go_Obstacle);
                        }
                    }
                    else
                    {   // 일반 천사 장애물 생성 or 천사 생성
                        // Tunnel, pigeon and skill 2 rows: each lane independently has a
                        // one-in-two chance of an obstacle and otherwise gets an angel.
                        for (int i = 0; i < 3; i++)
                        {
                            if (UnityEngine.Random.Range(0, 2) == 0)
                            {
                                int it_Rand = UnityEngine.Random.Range(stageData.it_Difficulty / 5 % 3 == 2 ? 1 : 0, 2);
                                GameObject go_Obstacle = Instantiate(oj_AngelObstacleList[it_Rand], tf_Obstacles) as GameObject;
                                go_Obstacle.GetComponent<AngelObstacleControl>().setData(it_Rand == 0 ? false : true, fl_AngelMakeXPos, i, (int it_AddFever) =>
                                {
                                    AddFever(it_AddFever);
                                });
                                go_Obstacle.transform.localPosition = new Vector3(fl_AngelMakeXPos, 0, Params.fl_ZPosList[i]);
                                go_Obstacle.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + i;
                                al_AngelObstacleList.Add(go_Obstacle);
                            }
                            else
                            {
                                GameObject go = Instantiate(oj_Angel, tf_Characters) as GameObject;
                                go.GetComponent<AngelControl>().setData(Params.AngelSort.Angel1, fl_AngelMakeXPos, i, (int it_AddFever) =>
                                {
                                    AddFever(it_AddFever);
                                },
                                        () =>
                                        {
                                            AddCombo(2);
                                        });
                                go.GetComponent<AngelControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
                                al_AngelObstacleList.Add(go);
                            }
                        }
                    }
                    #endregion

                    // Counts rows within the section. Only the skill 1 and 8 branch reads it.
                    it_AngelIndex++;
                    // Once the row position reaches the section end, the row stage stops (-1).
                    // Non-tunnel sections return to None and push the next section start a further
                    // maxSpeed ahead. A tunnel keeps its sort, which blocks new sections here
                    // until it is set back to None.
                    if (fl_AngelMakeXPos >= fl_AngelObstaclePos)
                    {   // 천사 틀 구간 생성 종료
                        fl_AngelMakeXPos = -1f;
                        if (angelObstacleSort != Params.AngelObstacleSort.Tunnel)
                        {
                            angelObstacleSort = Params.AngelObstacleSort.None;
                            fl_AngelObstaclePos += userControl.getMaxSpeed();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 도로에 맨홀 생성
    /// </summary>
    public void MakeManhole()
    {
        if (bl_Bonus)
        {
            // In bonus mode, manholes are spaced maxSpeed × 2.5 × 1.5 × 1.3 × 1.5 = 7.3125 ×
            // maxSpeed apart. MakeMoney uses the same gap to locate manhole zones.
            float fl_BonusManholeGap = userControl.getMaxSpeed() * 2.5f * 1.5f * 1.3f * 1.5f;
            // 0 means "not started". The first bonus manhole goes at 0.3 gap, matching the (k +
            // 0.3) × gap position MakeMoney expects for manhole k.
            if (fl_NextBonusManholeXPos == 0) { fl_NextBonusManholeXPos = fl_BonusManholeGap * 0.3f; }

            // Spawns when the player is within two gaps of the next position, keeping bonus
            // manholes ahead of the coins that read their lanes.
            if (userControl.getXPos() >= (fl_NextBonusManholeXPos - fl_BonusManholeGap * 2))
            {   // 보너스 맨홀 생성
                GameObject go = Instantiate(oj_BonusManhole, tf_BonusItems) as GameObject;
                int it_SortIndex = UnityEngine.Random.Range(0, 3);
                // Entries are appended in spawn order, so index k of this list is the lane of
                // bonus manhole k, which MakeMoney reads through it_BonusManholeIndex.
                al_BonusMoneyList.Add(it_SortIndex);
                go.GetComponent<ManholeControl>().setData(fl_NextBonusManholeXPos, it_SortIndex);
                fl_NextBonusManholeXPos += fl_BonusManholeGap;
            }
        }
        else
        {
            // fl_NextMonholeXPos counts distance across all stages: outside boss games, each
            // earlier stage adds it_MapCount × 20. setData below subtracts this offset again to
            // get a local x.
            float fl_StageOffset = gameSort == Params.GameSort.Boss ? 0f : it_CurrentStage * stageData.it_MapCount * 20f;
            if (userControl.getXPos() + fl_StageOffset + 10 > fl_NextMonholeXPos)
            {   // 플레이어 전방 10에서 맨홀 생성 : 비 오는 날 움직이는 맨홀 약 67% 확률 발생
                GameObject go = Instantiate(oj_Manhole, tf_Items) as GameObject;
                if (weatherSort == Params.WeatherSort.Rain
                    && (gameSort != Params.GameSort.Boss || it_CurrentStage != 1))
                {
                    // Range(0, 3) == 0 gives a normal manhole one time in three and a moving one
                    // otherwise.
                    go.GetComponent<ManholeControl>().setManholeSort((UnityEngine.Random.Range(0, 3) == 0 ? ManholeControl.ManholeSort.Normal : ManholeControl.ManholeSort.Moving));
                    if (pc_Before != null)
                    {
                        // With a reference person pc_Before, candidate positions come from
                        // successive people spaced fl_PeopleGap apart. Each candidate is taken
                        // half a gap behind a person, relative to the player, scaled by maxSpeed /
                        // (2.2 + maxSpeed) and shifted to the player's overall x. The loop
                        // continues until the candidate is at least 10 past the previous manhole
                        // position.
                        float fl_BeforeXPos = fl_NextMonholeXPos;
                        float fl_People = pc_Before.transform.localPosition.x;
                        while ((fl_NextMonholeXPos - fl_BeforeXPos) < 10)
                        {   // 오브젝트 겹침 방지
                            fl_NextMonholeXPos = (fl_People - userControl.transform.localPosition.x - (stageData.fl_PeopleGap / 2)) * userControl.getMaxSpeed() / (2.2f + userControl.getMaxSpeed()) + userControl.getXPos() + fl_StageOffset;
                            fl_People += stageData.fl_PeopleGap;
                        }
                    }
                    else { fl_NextMonholeXPos += 10; }
                }
                else if (gameSort == Params.GameSort.Versus)
                {   // 대결 모드 
                    // Versus mode uses a fixed spacing of 130.
                    fl_NextMonholeXPos += 130;
                }
                else if (gameSort == Params.GameSort.Normal || gameSort == Params.GameSort.Boss)
                {   // 일반 모드는 맨홀 발생 거리가 랜덤 70 ~ 200
                    // The float Range includes both ends, so spacing is 70 to 200 inclusive.
                    fl_NextMonholeXPos += UnityEngine.Random.Range(70f, 200f);
                }

                // The manhole is placed at the newly computed next position, not at the one that
                // triggered it, so each manhole sits one spacing ahead of its trigger point. Its
                // lane is random.
                go.GetComponent<ManholeControl>().setData(fl_NextMonholeXPos - fl_StageOffset, UnityEngine.Random.Range(0, 3));
            }
        }
    }
    /// <summary>
    /// 비둘기
    /// </summary>
    public void MakePigeon()
    {
        // Pigeons are placed every 400 units on a random lane, each spawned once the player is
        // within 10 units of it.
        if (userControl.getXPos() + 10 > fl_NextPigeonXPos)
        {
            GameObject go = Instantiate(oj_Pigeon, tf_Items) as GameObject;
            go.GetComponent<PigeonControl>().setData(fl_NextPigeonXPos, UnityEngine.Random.Range(0, 3));
            fl_NextPigeonXPos += 400;
        }
    }
    /// <summary>
    /// 터널
    /// </summary>
    public void MakeTunnel()
    {
        // Tunnels follow the same 400-unit rhythm and 10-unit look-ahead as pigeons, on a random
        // lane.
        if (userControl.getXPos() + 10 > fl_NextTunnelXPos)
        {
            GameObject go = Instantiate(oj_Tunnel, tf_Items) as GameObject;
            go.GetComponent<TunnelControl>().setData(fl_NextTunnelXPos, UnityEngine.Random.Range(0, 3));
            fl_NextTunnelXPos += 400;
        }
    }
    /// <summary>
    /// 보너스 돈
    /// </summary>
    public void MakeMoney()
    {
        // Must equal the gap in MakeManhole's bonus branch, since coin zones are located from it.
        float fl_BonusManholeGap = userControl.getMaxSpeed() * 2.5f * 1.5f * 1.3f * 1.5f;
        // 0 means "not started", so coins then run every 3 units starting from x = 3.
        if (fl_NextMoneyXPos == 0) { fl_NextMoneyXPos = 3; }

        // A coin is spawned once the player is within 10 units of its position.
        if (userControl.getXPos() >= (fl_NextMoneyXPos - 10f))
        {
            GameObject go = Instantiate(oj_Money, tf_BonusItems) as GameObject;
            int it_SortIndex = 0;
            float fl_YPos = 0;

            // 보너스 맨홀타입에 따른 보너스 돈 y 위치 결정
            if (al_BonusMoneyList.Count == 0)
            {   // 보너스 맨홀 생성 전
                // Before any bonus manhole exists, coins go on a random lane at ground height.
                it_SortIndex = UnityEngine.Random.Range(0, 3);
                go.GetComponent<MoneyControl>().setData(0, fl_NextMoneyXPos, fl_YPos, it_SortIndex);
            }
            else if (fl_NextMoneyXPos < ((it_BonusManholeIndex + 1.3f) * fl_BonusManholeGap)
                && fl_NextMoneyXPos > ((it_BonusManholeIndex + 0.3f) * fl_BonusManholeGap))
            {   // 맨홀 구간 1번
                // Inside zone k, between (k + 0.3) and (k + 1.3) gaps, t is the distance past
                // manhole k divided by maxSpeed × 3.75. The height follows v2_ManholeSpeed.y × t −
                // 10 × t², clamped at 0, on manhole k's lane. An extra ground coin on a random
                // lane is then spawned at the same x.
                float fl_Time = (fl_NextMoneyXPos - ((it_BonusManholeIndex + 0.3f) * fl_BonusManholeGap)) / (userControl.getMaxSpeed() * 2.5f * 1.5f);
                fl_YPos = Params.v2_ManholeSpeed.y * fl_Time +
                        -10f * fl_Time * fl_Time;

                if (fl_YPos <= 0) { fl_YPos = 0; }
                it_SortIndex = (int)al_BonusMoneyList[it_BonusManholeIndex];
                go.GetComponent<MoneyControl>().setData(0, fl_NextMoneyXPos, fl_YPos, it_SortIndex);

                go = Instantiate(oj_Money, tf_BonusItems) as GameObject;
                fl_YPos = 0;
                it_SortIndex = UnityEngine.Random.Range(0, 3);
                go.GetComponent<MoneyControl>().setData(0, fl_NextMoneyXPos, fl_YPos, it_SortIndex);
            }
            else if (fl_NextMoneyXPos > ((it_BonusManholeIndex + 1.3f) * fl_BonusManholeGap))
            {   // 맨홀 구간 끝
                // Past the zone end, the index advances to the next manhole, one step per coin.
                // That manhole's entry must already be in al_BonusMoneyList.
                it_BonusManholeIndex++;
                it_SortIndex = (int)al_BonusMoneyList[it_BonusManholeIndex];
                go.GetComponent<MoneyControl>().setData(0, fl_NextMoneyXPos, fl_YPos, it_SortIndex);
            }
            else
            {   // 맨홀 구간 2번
                // Remaining case (before the zone start, or exactly on a boundary): a ground coin
                // on the current manhole's lane.
                it_SortIndex = (int)al_BonusMoneyList[it_BonusManholeIndex];
                go.GetComponent<MoneyControl>().setData(0, fl_NextMoneyXPos, fl_YPos, it_SortIndex);
            }

            // The next coin comes 3 units further on.
            fl_NextMoneyXPos += 3;
        }
    }
    #endregion
}
