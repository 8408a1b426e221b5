/*
 * Drives the game's menu screens. Each Show method resets the menus, reveals named panels through
 * Menu, and fills their texts and textures from Sport, Saver and App state. Drawers slide in the
 * ExecuteDrawers coroutine. Equipment screens compute stats from base values plus saved upgrade
 * levels, and keep the chosen item only when it is unlocked. A match result plays through
 * ExecuteResult, which ShowResult starts for the local side and ReceiveResult starts for a message
 * from the other side; each first stops any running copy by name.
 */
using System;
using Boo.Lang;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public partial class Game : MonoBehaviour
{
    /// <summary>
    /// Runs for about three seconds of frame time. Each frame it moves the chosen drawer right
    /// toward DrawerOpen and every other drawer left toward DrawerClosed, clamping so each one
    /// stops at its limit. The values 7 and 8 also select the left and right ticker; any other
    /// value sends both tickers back to rest.
    /// </summary>
    public virtual IEnumerator ExecuteDrawers (int Drawer)
    {
        float Counter = 0;
        while (Counter < 3)
        {
            for (int i = 0; i < Drawers.Length; i ++)
            {
                Rect Inset = Drawers[i].pixelInset;
                // Speed is 250 scaled pixels per second. At Scale 1 and 60 fps that is about 4.17
                // pixels a frame, so a 100-pixel travel takes about 0.24 s, well inside the loop.
                if (i == Drawer) Inset.x = Mathf.Clamp(Inset.x + 250 * Settings.Scale * Time.deltaTime, DrawerClosed, DrawerOpen);
                else Inset.x = Mathf.Clamp(Inset.x - 250 * Settings.Scale * Time.deltaTime, DrawerClosed, DrawerOpen);
                Drawers[i].pixelInset = Inset;
            }
            Rect LeftInset = DrawerTickerLeft.pixelInset;
            // The left ticker slides out to -169 scaled when Drawer is 7 and otherwise back to
            // -154, a 15-pixel travel at Scale 1.
            if (Drawer == 7) LeftInset.x = Mathf.Clamp(LeftInset.x - 250 * Settings.Scale * Time.deltaTime, -169*Settings.Scale, -154*Settings.Scale);
            else LeftInset.x = Mathf.Clamp(LeftInset.x + 250 * Settings.Scale * Time.deltaTime, -169*Settings.Scale, -154*Settings.Scale);
            DrawerTickerLeft.pixelInset = LeftInset;
            Rect RightInset = DrawerTickerRight.pixelInset;
            // Mirrors the left ticker: it slides out to 168.5 scaled when Drawer is 8 and
            // otherwise back to 153.5.
            if (Drawer == 8) RightInset.x = Mathf.Clamp(RightInset.x + 250 * Settings.Scale * Time.deltaTime, 153.5f*Settings.Scale, 168.5f*Settings.Scale);
            else RightInset.x = Mathf.Clamp(RightInset.x - 250 * Settings.Scale * Time.deltaTime, 153.5f*Settings.Scale, 168.5f*Settings.Scale);
            DrawerTickerRight.pixelInset = RightInset;
            // Counting deltaTime makes the loop last about three seconds at any frame rate; the
            // yield below advances one step per frame.
            Counter += Time.deltaTime;
            yield return null;
        }
    }
    public virtual void ShowPlay ()
    {
        Menu.RestartMenus();
        Menu.Sho("Play");
        SlideDrawers(0);
    }
    public virtual void ShowPlayoffs ()
    {
        Menu.RestartMenus();
        Menu.Sho("Playoffs");
        Sport.Plf_Load();
        if (Sport.NumRs() < 10) Sport.CallForRs(50);
        PlayoffsPrizeAmount.text = "+" + Sport.kPlfPrize.ToString();
        // A round below kPlfRounds shows the bracket of rounds reached so far; any other round
        // shows the championship panel.
        int Round = Sport.Plf_GetRound();
        PlayoffsRound.text = Loc.L("Round") + ": " + Round.ToString() + "/" + Sport.kPlfRounds.ToString();
        if (Round < Sport.kPlfRounds)
        {
            Menu.Sho("PlayoffsNonChampionship");
            Menu.Hid("PlayoffsChampionship");
            // Fills slots 1 to kPlfRounds-1. Slots for rounds already reached get names, and later
            // ones are cleared so old text does not linger. Example: kPlfRounds 4 and Round 2 fill
            // slots 1 and 2 and clear slot 3.
            for (int i = 1; i < Sport.kPlfRounds; i ++)
                if (i <= Round)
                    Menu.Get("PlayoffsNames" + i.ToString()).GetComponent<GUIText>().text = Sport.Plf_NamesByRound(i); 
                else                    
                    Menu.Get("PlayoffsNames" + i.ToString()).GetComponent<GUIText>().text = string.Empty; 
        }
        else
        {
            Menu.Hid("PlayoffsNonChampionship");
            Menu.Sho("PlayoffsChampionship");
            // The final round's names come as one comma-separated string, and its first two
            // entries go into the two champion slots.
            string[] Names = Sport.Plf_NamesByRound(Sport.kPlfRounds).Split(','); 
            Menu.Get("PlayoffsNamesChamp1").GetComponent<GUIText>().text = Names[0].ToString();
            Menu.Get("PlayoffsNamesChamp2").GetComponent<GUIText>().text = Names[1].ToString();
        }
    }
    public virtual void ShowSeason ()
    {        
        Menu.RestartMenus();
        // SeasonN shows when no season is running or the week is past the regular weeks plus
        // playoff rounds. Otherwise SeasonR shows for regular weeks and SeasonP for playoff weeks.
        if (!Sport.Ssn_InProgress() || Sport.Ssn_CurWeek() > Sport.kSsnWeeksReg+Sport.kSsnPlfRounds) 
        {
            Menu.Sho("SeasonN");
        }
        else 
        {
            Sport.Ssn_Load();
            // Stick and glove indices follow season progress: floor(week / total weeks × item
            // count) - 1, raised to at least 0. Example: week 5 of 20 with 8 items gives floor(2)
            // - 1 = 1.
            ChooseStick(false, (int)Mathf.Clamp(Mathf.Floor((float)Sport.Ssn_CurWeek() / (Sport.kSsnWeeksReg+Sport.kSsnPlfRounds) * Sport.Equipment[0].Items.Length)-1, 0, 999));
            ChooseGlove(false, (int)Mathf.Clamp(Mathf.Floor((float)Sport.Ssn_CurWeek() / (Sport.kSsnWeeksReg+Sport.kSsnPlfRounds) * Sport.Equipment[1].Items.Length)-1, 0, 999));
            OppDifficulty = Sport.Ssn_CurDifficulty();
            if (Sport.Ssn_CurWeek() <= Sport.kSsnWeeksReg)
            {
                Menu.Sho("SeasonR");
                SeasonROppImage.texture = Menu.Get("SeasonNTeamImage" + Sport.Ssn_CurOpponent().ToString()).GetComponent<GUITexture>().texture;
                SeasonRWeek.text = Loc.L("Week") + ": " + Sport.Ssn_CurWeek().ToString() + "/" + Sport.kSsnWeeksReg.ToString();
                SeasonRPrizeAmount.text = "+" + Sport.kSsnPrize.ToString();
                int Win = Sport.Ssn_WinsForTeam(Sport.Ssn_CurOpponent());
                // Losses are CurWeek - wins - 1, which counts every earlier week as one game
                // played. Example: week 6 with 3 wins shows (3-2).
                SeasonROppRecord.text = "(" + Win.ToString() + "-" + (Sport.Ssn_CurWeek()-Win-1).ToString() + ")";
                // Two standings columns show divisions SeasonStandingsPage and
                // SeasonStandingsPage+1; columns at or past SeasonVisibleDivisions are blanked.
                for (int i = 0; i < 2; i ++)
                {
                    if (i < SeasonVisibleDivisions)
                    {
                        string Teams = string.Empty;
                        string Records = string.Empty;
                        int[] Division = Sport.Ssn_OrderedDivision(i+SeasonStandingsPage);
                        for (int j = 0; j < Sport.kSsnTeamsPerDiv; j ++)
                        {
                            // Newline separators keep names and records in two parallel texts
                            // lined up row for row.
                            if (j != 0) {Teams += "\n"; Records += "\n";}
                            Teams += Sport.teamNames[Division[j]];
                            int TeamsWin = Sport.Ssn_WinsForTeam(Division[j]);
                            Records += TeamsWin.ToString() + "-" + (Sport.Ssn_CurWeek()-TeamsWin-1).ToString();
                        }
                        SeasonRStandingsDivisions[i].text = Sport.kSsnDivisions[i+SeasonStandingsPage];
                        SeasonRStandingsTeams[i].text = Teams;
                        SeasonRStandingsRecords[i].text = Records;
                    }
                    else
                    {
                        SeasonRStandingsDivisions[i].text = string.Empty;
                        SeasonRStandingsTeams[i].text = string.Empty;
                        SeasonRStandingsRecords[i].text = string.Empty;
                    }
                }
            }
            else 
            {
                Menu.Sho("SeasonP");
                // The playoff round is CurWeek minus the regular weeks. With 10 regular weeks,
                // week 12 shows round 2.
                Menu.Get("SeasonPRound").GetComponent<GUIText>().text = Loc.L("Round") + ": " + ((int)(Sport.Ssn_CurWeek()-Sport.kSsnWeeksReg)).ToString() + "/" + Sport.kSsnPlfRounds.ToString();
                Menu.Get("SeasonPPrizeAmount").GetComponent<GUIText>().text = "+" + Sport.kSsnPrize.ToString();
                // Slots run from 1 to kSsnPlfRounds, and names are looked up by absolute week
                // i+kSsnWeeksReg. Rounds not yet reached are cleared.
                for (int i = 1; i < Sport.kSsnPlfRounds+1; i ++) 
                    if (i <= Sport.Ssn_CurWeek()-Sport.kSsnWeeksReg) 
                        Menu.Get("SeasonPNames" + i.ToString()).GetComponent<GUIText>().text = Sport.Ssn_PlayoffNames(i+Sport.kSsnWeeksReg); 
                    else
                        Menu.Get("SeasonPNames" + i.ToString()).GetComponent<GUIText>().text = string.Empty; 
            }
        }
    }
    /// <summary>
    /// Rounds your team's division down to the first division of its page. With 2 visible
    /// divisions, division 5 gives floor(5/2)×2 = 4, so the page shows divisions 4 and 5.
    /// </summary>
    public virtual void SeasonShowYourDivision() => SeasonStandingsPage = (int)(Mathf.Floor(Sport.Ssn_DivisionForTeam(Sport.Ssn_YourTeam())/SeasonVisibleDivisions) * SeasonVisibleDivisions);
    /// <summary>
    /// Counts achievements whose Progress is exactly 100, then fills three slots for the current
    /// page. The arrow fading happens partly after one frame's yield.
    /// </summary>
    public virtual IEnumerator ShowAchievements ()
    {
        Menu.RestartMenus();
        Menu.Sho("Achievements");
        int CompletedNumber = 0;
        for (int i = 0; i < App.Achievements.Length; i ++)
        {
            print(App.Achievements[i].Progress);
            if (App.Achievements[i].Progress == 100) CompletedNumber ++;
        }
        // Example: 7 completed of 20 gives round(35) = 35%.
        int CompletionPercentage = (int)Mathf.Round(CompletedNumber * 1f/App.Achievements.Length*100);
        AchievementsAllTrophies.text = Loc.L("Trophies").ToUpper() + ": " + CompletedNumber + "/" + App.Achievements.Length;
        AchievementsAllProgress.text = Loc.L("Completion").ToUpper() + ": " + CompletionPercentage + "%";
        for (int i = 0; i < 3; i ++)
        {
            // Page p shows indices 3p to 3p+2, and slots past the end of the list are hidden
            // entirely.
            int Index = AchievementsPage*3+i;
            if (App.Achievements.Length > Index)
            {
                AchievementsDescriptions[i].gameObject.SetActive(true);
                AchievementsTitles[i].gameObject.SetActive(true);
                AchievementsTrophies[i].gameObject.SetActive(true);
                AchievementsDescriptions[i].text = App.Achievements[Index].Description.ToUpper();
                AchievementsTitles[i].text = App.Achievements[Index].Name.ToUpper();
                AchievmentsPayouts[i].text = "+" + App.Achievements[Index].Value;
                float Progress = App.Achievements[Index].Progress;
                AchievementsProgresses[i].text = Mathf.Round(Progress).ToString() + "%";
                // Red stays at 1 up to 50% and falls to 0 at 100%, while green rises from 0 to 1
                // over the first 50%. Example: 25% gives (1, .5, 0) and 75% gives (.5, 1, 0).
                AchievementsProgresses[i].material.color = new Color(1-Mathf.Clamp((Progress-50)*2/100, 0, 1), 0+Mathf.Clamp(Progress/50, 0, 1), 0, .95f);
                AchievementsTrophies[i].texture = Trophies[App.Achievements[Index].TrophyImage];
                // Unfinished achievements are greyed and show their coin, payout and percentage;
                // finished ones are bright with those reward widgets hidden.
                if (App.Achievements[Index].Progress != 100)
                {
                    AchievementsDescriptions[i].material.color = new Color(.4f, .4f, .4f, 1); 
                    AchievementsTitles[i].material.color = new Color(.4f, .4f, .4f, 1);
                    AchievementsTrophies[i].color = new Color(.12f, .12f, .12f, .35f);
                    AchievementsCoins[i].gameObject.SetActive(true);
                    AchievmentsPayouts[i].gameObject.SetActive(true);
                    AchievementsProgresses[i].gameObject.SetActive(true);
                }
                else
                {
                    AchievementsDescriptions[i].material.color = new Color(1, 1, 1, .91f); 
                    AchievementsTitles[i].material.color = new Color(1, 1, 1, .91f);
                    AchievementsTrophies[i].color = new Color(.5f, .5f, .5f, .5f);
                    AchievementsCoins[i].gameObject.SetActive(false);
                    AchievmentsPayouts[i].gameObject.SetActive(false);
                    AchievementsProgresses[i].gameObject.SetActive(false);
                }
            }
            else
            {
                AchievementsDescriptions[i].gameObject.SetActive(false);
                AchievementsTitles[i].gameObject.SetActive(false);
                AchievementsCoins[i].gameObject.SetActive(false);
                AchievmentsPayouts[i].gameObject.SetActive(false);
                AchievementsProgresses[i].gameObject.SetActive(false);
                AchievementsTrophies[i].gameObject.SetActive(false);
            }
        } 
        // Both arrows start at half alpha. After the yield, an arrow at the first or last page
        // drops to 0.2.
        Color LeftColor = AchievementsArrowLeft.color;
        LeftColor.a = .5f;
        AchievementsArrowLeft.color = LeftColor;
        Color RightColor = AchievementsArrowRight.color;
        RightColor.a = .5f;
        AchievementsArrowRight.color = RightColor;
        yield return null;
        if (AchievementsPage == 0)
        {
            LeftColor = AchievementsArrowLeft.color;
            LeftColor.a = .2f;
            AchievementsArrowLeft.color = LeftColor;
        }
        // The last page is (n-1)/3 in integer division; for example, 7 achievements give last page
        // 2.
        if (AchievementsPage == Mathf.FloorToInt((App.Achievements.Length-1)/3))
        {
            RightColor = AchievementsArrowRight.color;
            RightColor.a = .2f;
            AchievementsArrowRight.color = RightColor;
        }
    }
    public virtual void ShowGames ()
    {
        Menu.RestartMenus();
        // Stores a seen flag whose key includes SeenMoreApps and saves at once, then hides the
        // badge.
        Saver.Set("SeenMoreApps" + SeenMoreApps.ToString(), true);
        Saver.Save();
        MainMoreBadge.gameObject.SetActive(false);
        MainMoreBadge.enabled = false;
        Menu.Sho("More");
        SlideDrawers(3);
    }
    public virtual void ShowFriends ()
    {
        Menu.RestartMenus();
        Menu.Sho("Friend");
        Menu.Get("FriendMyBoxCode").GetComponent<GUIText>().text = Saver.Get("code");
        SlideDrawers(8);
    }
    public virtual void ShowEquipment ()
    {
        // The item comes from EquipmentVisible for the current kind. Kind 0 drives the stick and
        // kind 1 the glove.
        int Item = EquipmentVisible[EquipmentKind];
        if (EquipmentKind == 0)
        {
            SlideStick("1");
            ChooseStick(true,Item);
        }
        else if (EquipmentKind == 1)
        {
            SlideGlove("1");
            ChooseGlove(true,Item);
        }
        EquipmentName.text = Sport.Equipment[EquipmentKind].Items[EquipmentVisible[EquipmentKind]].Name.ToUpper();
        for (int i = 0; i < Sport.Equipment[EquipmentKind].StatNames.Length; i ++)
        {
            EquipmentStatNames[i].text = Loc.L(Sport.Equipment[EquipmentKind].StatNames[i]).ToUpper();
            float final = EquipmentStatsCalculate(EquipmentKind,Item,i);
            // A stat shows as its value ×1000, rounded, and the bar is 158.5 scaled pixels ×
            // value, so a value of 1 fills the bar. Example: 0.42 shows "420" and a width of 66.57
            // at Scale 1.
            EquipmentStatValues[i].text = Mathf.Round(final*1000).ToString();
            Rect FillInset = EquipmentFills[i].pixelInset;
            FillInset.width = 158.5f*Settings.Scale*final;
            EquipmentFills[i].pixelInset = FillInset;
        }
        bool Locked = false;
        // Item 0 is never locked. Others are locked unless their "Equipment{kind}_{item}" key is
        // unlocked or ProPack is set. Only unlocked items reach SetEquipment, so browsing locked
        // items leaves the saved choice unchanged.
        if (Item != 0 && !Menus.Unlocked("Equipment" + EquipmentKind + "_" + Item) && !Saver.GetBoolean("ProPack"))
        {
            Locked = true;
            EquipmentUnlock.gameObject.SetActive(true);
            EquipmentUnlockCoin.gameObject.SetActive(true);
            EquipmentUnlockCost.gameObject.SetActive(true);
            EquipmentUnlockCost.text = "-" + Menus.UnlockValue("Equipment" + EquipmentKind + "_" + Item);
            EquipmentUnlockDrawer.gameObject.SetActive(true);
        }
        else 
        {
            Locked = false;
            EquipmentUnlock.gameObject.SetActive(false);
            EquipmentUnlockCoin.gameObject.SetActive(false);
            EquipmentUnlockCost.gameObject.SetActive(false);
            EquipmentUnlockDrawer.gameObject.SetActive(false);
            SetEquipment(EquipmentKind,Item);
        }
        for (int i = 0; i < EquipmentUpgrades.Length; i ++)
        {
            // Slots beyond this kind's upgrade categories, or all of them while locked, are
            // hidden. Icons load by category name plus Settings.Suffix.
            if (i >= Sport.Equipment[EquipmentKind].UpgradeCategories.Length || Locked)
            {
                EquipmentUpgrades[i].gameObject.SetActive(false);
                EquipmentUpgradeValues[i].gameObject.SetActive(false);
            }
            else
            {
                EquipmentUpgrades[i].gameObject.SetActive(true);
                EquipmentUpgradeValues[i].gameObject.SetActive(true);
                SetEquipmentUpgradeLevel(i,GetEquipmentUpgradeLevel(EquipmentKind,Item,i));
                EquipmentUpgrades[i].texture = (Texture)Resources.Load("Equipment" + Sport.Equipment[EquipmentKind].UpgradeCategories[i].Name + Settings.Suffix);
            }
        }
        // Clears any highlight and flashing left over from the previously shown item.
        DeactivateEquipmentUpgrades();
    }
    /// <summary>
    /// Adds each category's UpgradeAmount for this stat once per level to the base stat. Example:
    /// base .4 with one category at level 3 and amount .05 gives .55.
    /// </summary>
    public virtual float EquipmentStatsCalculate (int Kind, int Item, int Stat)
    {
        float Value = Sport.Equipment[Kind].Items[Item].BaseStats[Stat];
        for (int i = 0; i < Sport.Equipment[Kind].UpgradeCategories.Length; i ++)
            for (int o = 0; o < GetEquipmentUpgradeLevel(Kind,Item,i); o ++)
                Value += Sport.Equipment[Kind].UpgradeCategories[i].UpgradeAmount[Stat];
        return Value;
    }
    /// <summary>
    /// With ProPack every category reports level 3, the top grade; otherwise the level is read from
    /// a saved int keyed by kind, item and category.
    /// </summary>
    public virtual int GetEquipmentUpgradeLevel (int Kind, int Item, int UpgradeCategory) => !Saver.GetBoolean("ProPack") ? Saver.GetInt("UpgradeLevel" + Kind + "_" + Item + "_" + UpgradeCategory) : 3;
    public virtual void SetEquipment (int Kind, int Item)
    {
        Saver.Set("CurrentEquipment" + Kind, Item);
        // Stick agility and glove reach are each the mean of stats 0 and 1. Other kinds only save
        // the index.
        if (Kind == 0) YourStickAgility = (EquipmentStatsCalculate(Kind,Item,0) + EquipmentStatsCalculate(Kind,Item,1))/2;
        else if (Kind == 1) YourGloveReach = (EquipmentStatsCalculate(Kind,Item,0) + EquipmentStatsCalculate(Kind,Item,1))/2;
        Saver.Save();
    }
    /// <summary>
    /// Maps levels 0 to 3 onto grades D to A, shading red to green. Any other level leaves the text
    /// null and the colour at default (0,0,0,0).
    /// </summary>
    public virtual void SetEquipmentUpgradeLevel (int UpgradeType, int Level)
    {
        string GradeName = null;
        Color GradeColor = new Color();
        if (Level == 0) 
        {
            GradeName = "D";
            GradeColor = new Color(1,0,0,1); 
        }
        else if (Level == 1) 
        {
            GradeName = "C";
            GradeColor = new Color(1,.5f,0,1);
        }
        else if (Level == 2) 
        {
            GradeName = "B";
            GradeColor = new Color(.5f,1,0,1);
        }
        else if (Level == 3) 
        {
            GradeName = "A";
            GradeColor = new Color(0,1,0,1);
        }
        EquipmentUpgradeValues[UpgradeType].text = GradeName;
        EquipmentUpgradeValues[UpgradeType].material.color = GradeColor;
    }
    /// <summary>
    /// Toggles one overlay every 0.3 s and never ends by itself, so it must be stopped from
    /// outside.
    /// </summary>
    public virtual IEnumerator FlashEquipmentUpgrade (int UpgradeType)
    {
        while (true) 
        {
            yield return new WaitForSeconds(.3f);
            EquipmentUpgradeOverlays[UpgradeType].gameObject.SetActive(false);
            yield return new WaitForSeconds(.3f);
            EquipmentUpgradeOverlays[UpgradeType].gameObject.SetActive(true);
        }
    }
    public virtual void DeactivateEquipmentUpgrades ()
    {
        // -1 marks that no upgrade is highlighted. StopCoroutine with a string only halts copies
        // started by that name.
        EquipmentUpgradeHighlighted = -1;
        StopCoroutine("FlashEquipmentUpgrade");
        for (int i = 0; i < EquipmentUpgradeOverlays.Length; i ++)
        {
            EquipmentUpgradeOverlays[i].gameObject.SetActive(false);
            EquipmentUpgradeCoins[i].gameObject.SetActive(false);
            EquipmentUpgradeCosts[i].gameObject.SetActive(false);
            EquipmentUpgradeDarks[i].gameObject.SetActive(false);
        }
        // Arrows, stat values and fills loop over this kind's stat count, not the overlay count.
        for (int i = 0; i < Sport.Equipment[EquipmentKind].StatNames.Length; i ++)
        {
            EquipmentUpgradeArrows[i].gameObject.SetActive(false);
            EquipmentStatUpgradeValues[i].gameObject.SetActive(false);
            EquipmentUpgradeFills[i].gameObject.SetActive(false);
        }
    }
    public virtual void YouDisconnected ()
    {
        // A disconnect during playoffs resets the playoff run.
        if (IsPlayoffs) Sport.Plf_Reset();
    }
    public virtual void ShowResult (int Result)
    {
        // Restarting replaces an animation still in progress with the new result.
        StopCoroutine("ExecuteResult");
        StartCoroutine("ExecuteResult", Result);
        // Only in a networked mode that is not a simulation does the result go to the other side's
        // "Camera" ReceiveResult as a string.
        if (Menus.GameMode > 0 && !Menus.IsSim) Menus.GameCenterSend("Camera","ReceiveResult",Result.ToString(),true);
    }
    public virtual void ReceiveResult (string message)
    {
        // A message of "2" also calls OpponentScore before the same animation runs. int.Parse
        // throws on non-numeric text.
        if (message == "2") OpponentScore("1");
        StopCoroutine("ExecuteResult");
        StartCoroutine("ExecuteResult",int.Parse(message));
    }
    public virtual IEnumerator ExecuteResult (int Result)
    {
        GUITexture ResultGoal = Menu.Get("ResultGoal").GetComponent<GUITexture>();
        GUITexture ResultMiss = Menu.Get("ResultMiss").GetComponent<GUITexture>();
        GUITexture ResultSave = Menu.Get("ResultSave").GetComponent<GUITexture>();
        ResultGoal.gameObject.SetActive(false);
        ResultMiss.gameObject.SetActive(false);
        ResultSave.gameObject.SetActive(false);
        float Counter = 0; 
        float ScaleFactor = 0.01f;
        GUITexture TargetTex = null;
        if (Result == RESULT_MISS) TargetTex = ResultMiss; else if (Result == RESULT_SAVE) TargetTex = ResultSave; else if (Result == RESULT_GOAL) TargetTex = ResultGoal;
        // The rectangle is centred on the anchor, so scaling the inset grows the image from its
        // centre.
        Rect OriginalRect = new Rect(-TargetTex.texture.width/2, -TargetTex.texture.height/2, TargetTex.texture.width, TargetTex.texture.height);
        TargetTex.gameObject.SetActive(true);
        // ScaleFactor starts at 0.01 so the loop is entered. While Counter is below 8 (about 1.45
        // s at 5.5 per second) it pulses as |sin|×.8+.25, between .25 and 1.05. After that it
        // shrinks by 10 per second until it reaches 0 or below, and then the image is hidden.
        while (ScaleFactor > 0)
        {
            Counter += 5.5f*Time.deltaTime;
            if (Counter >= 8) ScaleFactor -= Time.deltaTime*10;
            else ScaleFactor = (Mathf.Abs(Mathf.Sin(Counter))*.8f+.25f);
            TargetTex.pixelInset = new Rect(OriginalRect.x*ScaleFactor, OriginalRect.y*ScaleFactor, OriginalRect.width*ScaleFactor, OriginalRect.height*ScaleFactor);
            yield return null;
        }
        TargetTex.gameObject.SetActive(false);
    }
}
