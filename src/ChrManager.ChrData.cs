/*
 * Fills the character detail panel for the character chosen by it_ChrIdx, picking one of three
 * states: the devil king at -1, a character index up to 6, and any higher index, which is shown as
 * not yet available. An index up to 6 with a saved record whose it_UserChrActive is 1 gets full
 * data; otherwise it gets a locked view with its mission list. Values come from saveData, Params,
 * Language and Util, and go to texts, sprites, button interactability, reinforce particle colours
 * and the bl_BuffActive flag. The career level shown is recomputed from elapsed time rather than
 * read as stored. The method ends by starting the ChrTimer coroutine by name when ct_ChrTimer is
 * null.
 */
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using System;

public partial class ChrManager : MonoBehaviour
{

    // 캐릭터 정보를 설정한다(최초 실행시)
    void SetChrData()
    {
        // 마왕(-1일 때)
        if (it_ChrIdx == -1)
        {
            // 색 초기화
            im_ChrNow.color = Color.white;

            // 기본 엠블럼
            im_Emblem.sprite = Resources.Load("Images/UIs/Icons/Emblem", typeof(Sprite)) as Sprite;

            // 기본 UI
            go_Skill.SetActive(true);
            go_Stat.SetActive(true);
            // Every branch sets these same panel objects, so each state must switch off what
            // another state may have left on. Mission list, "yet" label, schedule label and
            // no-gain marker belong to the locked states and are hidden for the devil king.
            tf_Mission.gameObject.SetActive(false);
            tx_Yet.gameObject.SetActive(false);
            tx_Schedule.gameObject.SetActive(false);
            go_NoGain.SetActive(false);

            // The character image only takes clicks when a buff is ready, as set in the unlocked
            // branch below. The devil king has no buff timer, so clicks are always off here.
            im_ChrNow.raycastTarget = false;

            tx_BuffTime.text = string.Empty;
            // The "Initial" trigger puts the buff-time label animation back to its idle state. The
            // unlocked branch fires "Active" instead when the 30-minute wait has passed.
            tx_BuffTime.GetComponent<Animator>().SetTrigger("Initial");
            // The flag stays false for the devil king because no buff can be collected.
            bl_BuffActive = false;

            // The devil king has a fixed career title and level 0, and the experience line is a
            // fixed message instead of a decay countdown.
            tx_Career.text = Language.getWord(Language.Scene.Chr, "마왕");
            tx_Level.text = Language.getWord(Language.Scene.Chr, "경력") + " " + 0;
            tx_Exe.text = Language.getWord(Language.Scene.Chr, "마왕은 경력이 쌓이지 않습니다");

            tx_Buff.text = Language.getWord(Language.Scene.Chr, "<color=white>특수 버프</color> 없음");
            tx_BuffCount.text = "--";

            // No experience bar is shown for the devil king.
            im_Exe.fillAmount = 0;

            // 스테이터스 설정
            // MaxSpeed
            {
                // Adding string.Empty turns the int base stat into text.
                tx_MaxSpeed.text = saveData.getUserDevilkingData().it_UserDevilkingMaxSpeed + string.Empty;
                // The reinforcement bonus appears only when non-zero, with a leading plus sign: 0
                // gives an empty label and 3 gives "+3". The same rule applies to Accel, Mana and
                // Avoid below.
                tx_AddMaxSpeed.text = saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed == 0 ? string.Empty : "+" + saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed;
            }

            // Acceleration
            {
                tx_Accel.text = saveData.getUserDevilkingData().it_UserDevilkingAccel + string.Empty;
                tx_AddAccel.text = saveData.getUserDevilkingData().it_UserDevilkingAddAccel == 0 ? string.Empty : "+" + saveData.getUserDevilkingData().it_UserDevilkingAddAccel;
            }

            // Mana
            {
                tx_Mana.text = saveData.getUserDevilkingData().it_UserDevilkingMana + string.Empty;
                tx_AddMana.text = saveData.getUserDevilkingData().it_UserDevilkingAddMana == 0 ? string.Empty : "+" + saveData.getUserDevilkingData().it_UserDevilkingAddMana;
            }

            // Avoid
            {
                tx_Avoid.text = saveData.getUserDevilkingData().it_UserDevilkingAvoid + string.Empty;
                tx_AddAvoid.text = saveData.getUserDevilkingData().it_UserDevilkingAddAvoid == 0 ? string.Empty : "+" + saveData.getUserDevilkingData().it_UserDevilkingAddAvoid;
            }

            // Fury
            {
                // Fury, Lucky, Strength and Power have no reinforcement bonus of their own. Their
                // extra column is filled from the equipped weapon in the block below.
                tx_Fury.text = string.Empty + (saveData.getUserDevilkingData().it_UserDevilkingFury);
            }

            // Lucky
            {
                tx_Lucky.text = string.Empty + (saveData.getUserDevilkingData().it_UserDevilkingLucky);
            }

            // Strength
            {
                tx_Strength.text = string.Empty + (saveData.getUserDevilkingData().it_UserDevilkingStrength);
            }

            // Power
            {
                tx_Power.text = string.Empty + (saveData.getUserDevilkingData().it_UserDevilkingPower);
            }

            // 무기 추가(Fury, Lucky, Strength, Power)
            {
                // 무기 없음
                if (saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx) == null)
                {
                    // When getWeaponData returns null for the stored weapon index, all four weapon
                    // bonus labels are cleared.
                    tx_AddFury.text = string.Empty;
                    tx_AddLucky.text = string.Empty;
                    tx_AddStrength.text = string.Empty;
                    tx_AddPower.text = string.Empty;
                }

                // 무기 있음
                else
                {
                    // Weapon bonuses always carry a plus sign, even when the weapon stat is 0,
                    // unlike the reinforcement bonuses above.
                    tx_AddFury.text = "+" + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponFury;
                    tx_AddLucky.text = "+" + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponLucky;
                    tx_AddStrength.text = "+" + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponStrength;
                    tx_AddPower.text = "+" + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponPower;
                }
            }

            // The weapon icon and name depend on the index being -1, which is a separate test from
            // the null lookup used for the bonus labels.
            if (saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx != -1)
            {
                // The sprite path comes from the weapon's rank and stat order through
                // Params.getWeaponPath.
                im_Weapon.sprite = Resources.Load(Params.getWeaponPath(saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponRank, saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponStatOrder), typeof(Sprite)) as Sprite;
                im_Weapon.color = Color.white;

                // Ranks 0 to 3 each pick a localized label. The name is label, space, "+",
                // enhancement level, then a localized suffix, so level 5 reads "<label>
                // +5<suffix>". Any other rank leaves tx_Weapon as it was.
                if (saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponRank == 0)
                {
                    // 이름 설정
                    tx_Weapon.text = Language.getWord(Language.Scene.Chr, "일반 무기") + " " + "+" + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponLevel + Language.getWord(Language.Scene.Chr, "강");
                }
                else if (saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponRank == 1)
                {
                    // 이름 설정
                    tx_Weapon.text = Language.getWord(Language.Scene.Chr, "고급 무기") + " " + "+" + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponLevel + Language.getWord(Language.Scene.Chr, "강");
                }
                else if (saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponRank == 2)
                {
                    // 이름 설정
                    tx_Weapon.text = Language.getWord(Language.Scene.Chr, "희귀 무기") + " " + "+" + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponLevel + Language.getWord(Language.Scene.Chr, "강");
                }
                else if (saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponRank == 3)
                {
                    // 이름 설정
                    tx_Weapon.text = Language.getWord(Language.Scene.Chr, "고대 무기") + " " + "+" + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponLevel + Language.getWord(Language.Scene.Chr, "강");
                }
            }

            // 무기 없을 때
            else
            {
                // With no weapon chosen, a fixed placeholder sprite and a "before weapon
                // selection" label are shown.
                im_Weapon.sprite = Resources.Load("Images/UIs/Weapon/-1", typeof(Sprite)) as Sprite;
                tx_Weapon.text = Language.getWord(Language.Scene.Chr, "무기 선택 전");
            }

            // The devil king's name is the one stored in save data. Regular characters take their
            // name from Params instead.
            tx_Name.text = saveData.getUserDevilkingData().st_UserDevilkingName;
            // The skill icon depends on both the skill in use and the selected skin index.
            im_Skill.sprite = Resources.Load(Params.getSkillPath(saveData.getUserDevilkingData().it_UserDevilkingUseSkillIdx, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
            im_Skill.color = Color.white;
            tx_Skill.text = Params.getDevilkingSkillContent(saveData.getUserDevilkingData().it_UserDevilkingUseSkillIdx);

            // Shows how many reinforcement attempts remain for the devil king.
            tx_ReinforceCount.text = Language.getWord(Language.Scene.Chr, "남은 횟수 : ") + saveData.getUserDevilkingData().it_UserDevilkingReinforceCount;
            // Bought skins over the total. getSkinMaxIdx gives the highest skin index, so adding 1
            // turns it into a count: a maximum index of 3 shows "n/4".
            tx_SkinCount.text = saveData.getBoughtSkinCount(-1) + "/" + (Params.getSkinMaxIdx(-1) + 1);

            bt_Skin.interactable = true;
            bt_Reinforce.interactable = true;
            im_Weapon.GetComponent<Button>().interactable = true;
            // The "set as main" button is off when this index is already the main character. That
            // includes -1 when the devil king is the main one.
            bt_UserChrMain.interactable = !(saveData.getUserData().it_UserChrMain == it_ChrIdx);

            // Both reinforce effects are switched on first; only the lowest tier below turns them
            // off again.
            ps_ReinforceEffect.gameObject.SetActive(true);
            ps_ReinforceEffect2.gameObject.SetActive(true);


            // The effect tier comes from the max-speed bonus measured against the step value
            // Params.getChrReinforce(it_ChrIdx)[2][0]. The top tier needs exactly 5 steps; the
            // others need at least 4, 3 or 2 steps. With a step of 2, a bonus of 10 gives magenta,
            // 8–9 purple, 6–7 blue, 4–5 red, and under 4 hides the effects.
            if (saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed == Params.getChrReinforce(it_ChrIdx)[2][0] * 5)
            {
                // Each tier builds a gradient from gold at 0.1 to the tier colour at 0.6. The
                // second effect's start colour is the same gold-to-orange random range in every
                // tier.
                Gradient gradient = new Gradient();
                gradient.colorKeys = new GradientColorKey[] { new GradientColorKey((Color32)new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey((Color32)new Color32(255, 000, 255, 255), 0.6f) };
                // Particle system modules are struct handles in Unity. Assigning through this
                // local copy still writes into ps_ReinforceEffect.
                var tColorOverLifetimeModule = ps_ReinforceEffect.colorOverLifetime;
                tColorOverLifetimeModule.color = gradient;
                var tMainModule = ps_ReinforceEffect2.main;
                tMainModule.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed >= Params.getChrReinforce(it_ChrIdx)[2][0] * 4)
            {
                Gradient gradient = new Gradient();
                gradient.colorKeys = new GradientColorKey[] { new GradientColorKey((Color32)new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey((Color32)new Color32(093, 000, 255, 255), 0.6f) };
                var tColorOverLifetimeModule = ps_ReinforceEffect.colorOverLifetime;
                tColorOverLifetimeModule.color = gradient;
                var tMainModule = ps_ReinforceEffect2.main;
                tMainModule.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed >= Params.getChrReinforce(it_ChrIdx)[2][0] * 3)
            {
                Gradient gradient = new Gradient();
                gradient.colorKeys = new GradientColorKey[] { new GradientColorKey((Color32)new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey((Color32)new Color32(000, 202, 255, 255), 0.6f) };
                var tColorOverLifetimeModule = ps_ReinforceEffect.colorOverLifetime;
                tColorOverLifetimeModule.color = gradient;
                var tMainModule = ps_ReinforceEffect2.main;
                tMainModule.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed >= Params.getChrReinforce(it_ChrIdx)[2][0] * 2)
            {
                Gradient gradient = new Gradient();
                gradient.colorKeys = new GradientColorKey[] { new GradientColorKey((Color32)new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey((Color32)new Color32(255, 000, 000, 255), 0.6f) };
                var tColorOverLifetimeModule = ps_ReinforceEffect.colorOverLifetime;
                tColorOverLifetimeModule.color = gradient;
                var tMainModule = ps_ReinforceEffect2.main;
                tMainModule.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else
            {
                // A bonus below 2 steps shows no reinforce effect at all.
                ps_ReinforceEffect.gameObject.SetActive(false);
                ps_ReinforceEffect2.gameObject.SetActive(false);
            }
        }


        // 해금된 캐릭터
        else if (it_ChrIdx <= 6)
        {
            // 캐릭터 기록이 있음 && 활성화됨
            if (saveData.hasUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx) && saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrActive == 1)
            {
                // The record is looked up once here and reused for the rest of the branch. The
                // emblem sprite just above uses level / 4, so level 5 loads "Emblem1".
                SaveData.UserChrData userChrData = saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx);

                // 색 초기화
                im_ChrNow.color = Color.white;

                // 엠블럼 변경
                im_Emblem.sprite = Resources.Load("Images/UIs/Icons/Emblem" + userChrData.it_UserChrLevel / 4, typeof(Sprite)) as Sprite;

                // 기본 UI
                go_Skill.SetActive(true);
                // Same reset of the shared panel objects as in the devil king branch, since a
                // locked or unreleased view may have switched them.
                go_Stat.SetActive(true);
                tf_Mission.gameObject.SetActive(false);
                tx_Yet.gameObject.SetActive(false);
                tx_Schedule.gameObject.SetActive(false);
                go_NoGain.SetActive(false);

                // 버프 쿨타임 찼을 때
                if (Util.getParsedDate(userChrData.dt_UserChrBuffTime) + TimeSpan.FromMinutes(30) < Util.NowTime())
                {
                    // The buff is ready once the stored buff time plus 30 minutes is earlier than
                    // now. A buff taken at time T becomes clickable after T + 30 min. The image
                    // then takes raycasts, so the player can tap the character.
                    im_ChrNow.raycastTarget = true;
                    tx_BuffTime.GetComponent<Animator>().SetTrigger("Active");
                    bl_BuffActive = true;
                }

                // 버프 쿨타임 안 찼을 때
                else
                {
                    // While waiting, clicks on the character image are off.
                    im_ChrNow.raycastTarget = false;

                    // The remaining time is measured to buff time plus 30 minutes, worked out once
                    // at the moment this method runs.
                    tx_BuffTime.text = Language.getWord(Language.Scene.Chr, "경험치, 특수 버프 받기\r\n남은 시간 ") + Util.getRemainTime(Util.getParsedDate(userChrData.dt_UserChrBuffTime) + TimeSpan.FromMinutes(30));
                    tx_BuffTime.GetComponent<Animator>().SetTrigger("Initial");
                    bl_BuffActive = false;
                }

                // The buff text uses the stored level, not the decayed level computed below.
                tx_Buff.text = "<color=white>" + Language.getWord(Language.Scene.Chr, "특수 버프") + " </color> " + Params.getChrBuff((Params.ChrSort)it_ChrIdx, userChrData.it_UserChrLevel);
                tx_BuffCount.text = userChrData.it_UserChrBuffCount + string.Empty;

                // 경력 설정
                {
                    // Elapsed milliseconds since the refresh time; 10800000 ms is 3 hours. The int
                    // cast counts only full 3-hour periods, so 7 hours gives 2.
                    double tMs = (Util.NowTime() - Util.getParsedDate(userChrData.dt_UserChrRefreshTime)).TotalMilliseconds;
                    int tMsDivideCoefficient = (int)(tMs / 10800000);

                    int tLevel = userChrData.it_UserChrLevel;
                    // Each full period takes away 100 experience. Only local copies change here;
                    // the saved level and experience are not written.
                    int tExe = userChrData.it_UserChrExe - tMsDivideCoefficient * 100;
                    // Levels 1, 4 and 8 act as floors: if experience falls below zero there, it is
                    // held at 0 and the level does not drop.
                    if (tExe < 0)
                    {
                        if (tLevel == 1 || tLevel == 4 || tLevel == 8)
                        {
                            tExe = 0;
                        }
                    }
                    // Each pass drops one level and adds that level's full capacity of level ×
                    // 400. Example: level 3 with 50 exp and 5 periods gives -450, then level 2
                    // with -450 + 800 = 350. Example at a floor: level 2 with 0 exp and 10 periods
                    // gives -1000, then level 1 with -600, which is clamped to 0 and ends the
                    // loop.
                    while (tExe < 0)
                    {
                        tLevel--;
                        tExe += tLevel * 400;
                        if (tExe < 0)
                        {
                            if (tLevel == 1 || tLevel == 4 || tLevel == 8)
                            {
                                tExe = 0;
                            }
                        }
                    }

                    // Integer division groups the levels: 1–3 is title 0, 4–7 is title 1, 8–11 is
                    // title 2. Any other level leaves the career text unchanged.
                    if (tLevel / 4 == 0)
                    {
                        tx_Career.text = Language.getWord(Language.Scene.Chr, "뉴비");
                    }
                    else if (tLevel / 4 == 1)
                    {
                        tx_Career.text = Language.getWord(Language.Scene.Chr, "프로");
                    }
                    else if (tLevel / 4 == 2)
                    {
                        tx_Career.text = Language.getWord(Language.Scene.Chr, "베테랑");
                    }

                    tx_Level.text = Language.getWord(Language.Scene.Chr, "경력") + " " + tLevel;
                    // The bar fills as experience over the level's capacity. Level 2 with 350 exp
                    // gives 350 / 800 = 0.4375.
                    im_Exe.fillAmount = tExe / ((float)tLevel * 400);

                    // 레벨 1
                    if (tLevel == 1 && tExe == 0)
                    {
                        // Sitting exactly on a floor with 0 exp, no further loss can happen, so a
                        // fixed message replaces the countdown.
                        tx_Exe.text = Language.getWord(Language.Scene.Chr, "뉴비 하한선 입니다");
                    }

                    // 레벨 4
                    else if (tLevel == 4 && tExe == 0)
                    {
                        tx_Exe.text = Language.getWord(Language.Scene.Chr, "프로 하한선 입니다");
                    }

                    // 레벨 8
                    else if (tLevel == 8 && tExe == 0)
                    {
                        tx_Exe.text = Language.getWord(Language.Scene.Chr, "베테랑 하한선 입니다");
                    }

                    // 다음 경력 감소가 일어나기 전
                    else
                    {
                        // The next decay happens at the refresh time plus one more full period
                        // than has passed. After 7 hours, 2 periods are done, so the next decay is
                        // at refresh + 9 h, 2 hours from now.
                        DateTime tDt = Util.getParsedDate(userChrData.dt_UserChrRefreshTime).AddMilliseconds((((long)(tMs / 10800000)) + 1) * 10800000);

                        if (tExe != 0)
                        {
                            // One decay removes 100 of the level's capacity of level × 400, which
                            // is 100 / (level × 4) percent. Level 2 shows 12.5 (%). The value goes
                            // through Util.getFloatNumber with argument 1.
                            tx_Exe.text = Util.getRemainTime(tDt) + Language.getWord(Language.Scene.Chr, " 후 경험치 ") + Util.getFloatNumber(100 / ((float)tLevel * 4), 1) + Language.getWord(Language.Scene.Chr, "% 감소");
                        }
                        else
                        {
                            // With 0 exp, the next decay drops a level, so the percent uses the
                            // lower level's capacity: at level 3 it shows 100 / 8 = 12.5. Level 1
                            // with 0 exp is caught by the floor message above, so tLevel - 1 is
                            // never 0 here.
                            tx_Exe.text = Util.getRemainTime(tDt) + Language.getWord(Language.Scene.Chr, " 후 경험치 ") + Util.getFloatNumber(100 / ((float)(tLevel - 1) * 4), 1) + Language.getWord(Language.Scene.Chr, "% 감소");
                        }
                    }
                }

                // 스테이터스 설정
                // MaxSpeed
                {
                    // The base stat comes from the character record, and the bonus comes from its
                    // it_UserChrAdd… fields with the same hide-when-zero rule as for the devil
                    // king.
                    tx_MaxSpeed.text = userChrData.it_ChrMaxSpeed + string.Empty;
                    tx_AddMaxSpeed.text = userChrData.it_UserChrAddMaxSpeed == 0 ? string.Empty : "+" + userChrData.it_UserChrAddMaxSpeed;
                }

                // Acceleration
                {
                    tx_Accel.text = userChrData.it_ChrAccel + string.Empty;
                    tx_AddAccel.text = userChrData.it_UserChrAddAccel == 0 ? string.Empty : "+" + userChrData.it_UserChrAddAccel;
                }

                // Mana
                {
                    tx_Mana.text = userChrData.it_ChrMana + string.Empty;
                    tx_AddMana.text = userChrData.it_UserChrAddMana == 0 ? string.Empty : "+" + userChrData.it_UserChrAddMana;
                }

                // Avoid
                {
                    tx_Avoid.text = userChrData.it_ChrAvoid + string.Empty;
                    tx_AddAvoid.text = userChrData.it_UserChrAddAvoid == 0 ? string.Empty : "+" + userChrData.it_UserChrAddAvoid;
                }

                // Fury
                {
                    tx_Fury.text = string.Empty + (userChrData.it_ChrFury);
                }

                // Lucky
                {
                    tx_Lucky.text = string.Empty + (userChrData.it_ChrLucky);
                }

                // Strength
                {
                    tx_Strength.text = string.Empty + (userChrData.it_ChrStrength);
                }

                // Power
                {
                    tx_Power.text = string.Empty + (userChrData.it_ChrPower);
                }

                // 무기 추가(Fury, Lucky, Strength, Power)
                {
                    // 무기 없음
                    if (saveData.getWeaponData(userChrData.it_UserChrWeaponIdx) == null)
                    {
                        tx_AddFury.text = string.Empty;
                        tx_AddLucky.text = string.Empty;
                        tx_AddStrength.text = string.Empty;
                        tx_AddPower.text = string.Empty;
                    }

                    // 무기 있음
                    else
                    {
                        // The four weapon bonuses are read from the character's own equipped
                        // weapon index, shown with a plus even when 0.
                        tx_AddFury.text = "+" + saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponFury;
                        tx_AddLucky.text = "+" + saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponLucky;
                        tx_AddStrength.text = "+" + saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponStrength;
                        tx_AddPower.text = "+" + saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponPower;
                    }
                }

                // Same icon and rank-label logic as the devil king branch, using the character's
                // weapon index.
                if (userChrData.it_UserChrWeaponIdx != -1)
                {
                    im_Weapon.sprite = Resources.Load(Params.getWeaponPath(saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponRank, saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponStatOrder), typeof(Sprite)) as Sprite;
                    im_Weapon.color = Color.white;

                    if (saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponRank == 0)
                    {
                        // 이름 설정
                        tx_Weapon.text = Language.getWord(Language.Scene.Chr, "일반 무기") + " " + "+" + saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponLevel + Language.getWord(Language.Scene.Chr, "강");
                    }
                    else if (saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponRank == 1)
                    {
                        // 이름 설정
                        tx_Weapon.text = Language.getWord(Language.Scene.Chr, "고급 무기") + " " + "+" + saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponLevel + Language.getWord(Language.Scene.Chr, "강");
                    }
                    else if (saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponRank == 2)
                    {
                        // 이름 설정
                        tx_Weapon.text = Language.getWord(Language.Scene.Chr, "희귀 무기") + " " + "+" + saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponLevel + Language.getWord(Language.Scene.Chr, "강");
                    }
                    else if (saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponRank == 3)
                    {
                        // 이름 설정
                        tx_Weapon.text = Language.getWord(Language.Scene.Chr, "고대 무기") + " " + "+" + saveData.getWeaponData(userChrData.it_UserChrWeaponIdx).it_WeaponLevel + Language.getWord(Language.Scene.Chr, "강");
                    }
                }

                // 무기 없을 때
                else
                {
                    // No weapon chosen: placeholder sprite and the "before selection" label.
                    im_Weapon.sprite = Resources.Load("Images/UIs/Weapon/-1", typeof(Sprite)) as Sprite;
                    tx_Weapon.text = Language.getWord(Language.Scene.Chr, "무기 선택 전");
                }

                // Regular characters take their display name from Params by character index.
                tx_Name.text = Params.getChrName((Params.ChrSort)it_ChrIdx);
                // The skill icon is picked by the character's skill index and its selected skin.
                im_Skill.sprite = Resources.Load(Params.getSkillPath(userChrData.it_ChrSkillIdx, userChrData.it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                im_Skill.color = Color.white;
                tx_Skill.text = Params.getChrSkillContent((Params.ChrSort)it_ChrIdx);

                tx_ReinforceCount.text = Language.getWord(Language.Scene.Chr, "남은 횟수 : ") + userChrData.it_UserChrReinforceCount;
                // Skin count for this character index, with the same max-index-plus-one total as
                // above.
                tx_SkinCount.text = saveData.getBoughtSkinCount(it_ChrIdx) + "/" + (Params.getSkinMaxIdx(it_ChrIdx) + 1);

                bt_Skin.interactable = true;
                bt_Reinforce.interactable = true;
                im_Weapon.GetComponent<Button>().interactable = true;
                // The main-character button is off only if this index is already the main one.
                bt_UserChrMain.interactable = !(saveData.getUserData().it_UserChrMain == it_ChrIdx);

                ps_ReinforceEffect.gameObject.SetActive(true);
                ps_ReinforceEffect2.gameObject.SetActive(true);
                // Same five tiers as the devil king branch, measured against this character's
                // reinforce step.
                if (userChrData.it_UserChrAddMaxSpeed == Params.getChrReinforce(it_ChrIdx)[2][0] * 5)
                {
                    Gradient gradient = new Gradient();
                    gradient.colorKeys = new GradientColorKey[] { new GradientColorKey((Color32)new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey((Color32)new Color32(255, 000, 255, 255), 0.6f) };
                    var tColorOverLifetimeModule = ps_ReinforceEffect.colorOverLifetime;
                    tColorOverLifetimeModule.color = gradient;
                    var tMainModule = ps_ReinforceEffect2.main;
                    tMainModule.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
                }
                else if (userChrData.it_UserChrAddMaxSpeed >= Params.getChrReinforce(it_ChrIdx)[2][0] * 4)
                {
                    Gradient gradient = new Gradient();
                    gradient.colorKeys = new GradientColorKey[] { new GradientColorKey((Color32)new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey((Color32)new Color32(093, 000, 255, 255), 0.6f) };
                    var tColorOverLifetimeModule = ps_ReinforceEffect.colorOverLifetime;
                    tColorOverLifetimeModule.color = gradient;
                    var tMainModule = ps_ReinforceEffect2.main;
                    tMainModule.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
                }
                else if (userChrData.it_UserChrAddMaxSpeed >= Params.getChrReinforce(it_ChrIdx)[2][0] * 3)
                {
                    Gradient gradient = new Gradient();
                    gradient.colorKeys = new GradientColorKey[] { new GradientColorKey((Color32)new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey((Color32)new Color32(000, 202, 255, 255), 0.6f) };
                    var tColorOverLifetimeModule = ps_ReinforceEffect.colorOverLifetime;
                    tColorOverLifetimeModule.color = gradient;
                    var tMainModule = ps_ReinforceEffect2.main;
                    tMainModule.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
                }
                else if (userChrData.it_UserChrAddMaxSpeed >= Params.getChrReinforce(it_ChrIdx)[2][0] * 2)
                {
                    Gradient gradient = new Gradient();
                    gradient.colorKeys = new GradientColorKey[] { new GradientColorKey((Color32)new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey((Color32)new Color32(255, 000, 000, 255), 0.6f) };
                    var tColorOverLifetimeModule = ps_ReinforceEffect.colorOverLifetime;
                    tColorOverLifetimeModule.color = gradient;
                    var tMainModule = ps_ReinforceEffect2.main;
                    tMainModule.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
                }
                else
                {
                    ps_ReinforceEffect.gameObject.SetActive(false);
                    ps_ReinforceEffect2.gameObject.SetActive(false);
                }

                // 강제 연출 체크
                {
                    // 버프 안내 연출
                    if (PlayerPrefs.HasKey("ChrBuff") == true)
                    {
                        // The buff guide dialog appears only while the PlayerPrefs key "ChrBuff"
                        // exists. Deleting the key right afterward makes it a one-time popup.
                        GameObject tDialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
                        tDialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Dracula, true, 4, null);
                        PlayerPrefs.DeleteKey("ChrBuff");
                    }
                }
            }

            // 캐릭터 기록이 없음 || 비활성화됨
            else
            {
                // 라이트업 안 됨
                im_ChrNow.color = new Color(0, 0, 0);
                // A locked character shows its pre-unlock info text and the mission list instead
                // of skill and stats.
                tx_Info.text = Params.getChrBeforeInfo((Params.ChrSort)it_ChrIdx);

                go_Skill.SetActive(false);
                go_Stat.SetActive(false);
                tf_Mission.gameObject.SetActive(true);
                tx_Yet.gameObject.SetActive(false);
                go_NoGain.SetActive(true);

                // Fills the mission list for this character.
                setMission((Params.ChrSort)it_ChrIdx);

                // Career, level, experience and buff fields get "--" placeholders so no values
                // remain from a character shown before.
                tx_Career.text = string.Empty;
                tx_Level.text = "--";
                tx_Exe.text = "--";

                tx_Buff.text = "<color=white>--</color>";
                tx_BuffCount.text = "--";

                // A locked character has no buff, so the label, animation and flag are reset.
                tx_BuffTime.text = string.Empty;
                tx_BuffTime.GetComponent<Animator>().SetTrigger("Initial");
                bl_BuffActive = false;

                im_Exe.fillAmount = 0;

                // Only the four stats with bonus labels are reset here; Fury, Lucky, Strength and
                // Power texts are left as they were.
                tx_MaxSpeed.text = "--";
                tx_AddMaxSpeed.text = string.Empty;

                tx_Accel.text = "--";
                tx_AddAccel.text = string.Empty;

                tx_Mana.text = "--";
                tx_AddMana.text = string.Empty;

                tx_Avoid.text = "--";
                tx_AddAvoid.text = string.Empty;

                // The name is still shown while locked.
                tx_Name.text = Params.getChrName((Params.ChrSort)it_ChrIdx);
                // The skill icon is shown as a black silhouette; its sprite is not changed.
                im_Skill.color = Color.black;
                tx_Skill.text = string.Empty;

                // Reinforce count shows "-" for a locked character.
                tx_ReinforceCount.text = Language.getWord(Language.Scene.Chr, "남은 횟수 : ") + "-";

                // No action buttons can be used until the character is active.
                bt_UserChrMain.interactable = false;
                bt_Reinforce.interactable = false;
                im_Weapon.GetComponent<Button>().interactable = false;
                bt_Skin.interactable = false;

                // Reinforce effects are hidden while locked.
                ps_ReinforceEffect.gameObject.SetActive(false);
                ps_ReinforceEffect2.gameObject.SetActive(false);
            }
        }

        // 미해금 캐릭터
        else
        {
            // 라이트업 안 됨
            im_ChrNow.color = new Color(0, 0, 0);
            // The "coming later" state shows tx_Yet and hides the mission list. Career, buff
            // description and stat texts are not reset in this branch.
            tx_Info.text = Params.getChrBeforeInfo((Params.ChrSort)it_ChrIdx);

            // Indices above 6 get this state: skill and stats hidden, and the "yet" label shown
            // instead of missions.
            go_Skill.SetActive(false);
            go_Stat.SetActive(false);
            tf_Mission.gameObject.SetActive(false);
            tx_Yet.gameObject.SetActive(true);

            // Clicks on the image are off and the buff state is reset, as in the locked branch.
            im_ChrNow.raycastTarget = false;
            tx_BuffTime.text = string.Empty;
            tx_BuffTime.GetComponent<Animator>().SetTrigger("Initial");
            bl_BuffActive = false;

            // No action buttons can be used for an unreleased character.
            bt_UserChrMain.interactable = false;
            bt_Reinforce.interactable = false;
            im_Weapon.GetComponent<Button>().interactable = false;
            bt_Skin.interactable = false;

            // Reinforce effects are hidden here too.
            ps_ReinforceEffect.gameObject.SetActive(false);
            ps_ReinforceEffect2.gameObject.SetActive(false);
        }

        // 캐릭터 시간 함수 동작
        if (ct_ChrTimer == null)
        {
            // Runs after every branch. The coroutine is started by its method name and only when
            // ct_ChrTimer is null; this method does not assign that field itself.
            StartCoroutine("ChrTimer");
        }
    }
}
