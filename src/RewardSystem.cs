/*
 * Chooses skin and token rewards from the leagues the player has reached. RewardAvailable checks
 * whether any reached skin of a rarity is still unowned or has a locked token. RandomDaily seeds
 * Random with the daily seed to pick the daily offer, then reseeds. Claim may raise the requested
 * rarity by a roll, sorts candidates by rarity, and uses per-rarity counters on Bloop.Game.User to
 * walk the Rewards pattern, choosing between a new skin and a token upgrade. Because those
 * counters persist on the user, each claim affects the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardSystem : MonoBehaviour
{
    private static RewardSystem Instance;

    /// <summary>
    /// Claim reads this cyclically through a per-rarity counter: 1 asks for a new skin and 0 for a
    /// token upgrade. Of its 34 entries, five are 1, at indices 0, 4, 11, 19 and 25; e.g. counter
    /// 38 gives 38 % 34 = 4, so a skin.
    /// </summary>
    private static int[] Rewards = new[] { 1, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0 };

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            NotificationSystem.Subscribe(this);
        }
    }

    public static bool RewardAvailable(Rarity p_rarity)
    {
        var result = false;

        // The outer loop stops once result is true; the inner break only leaves the skin loop.
        for (var l = 0; l < Bloop.Game.Data.m_leagues.Count && !result; ++l)
        {
            var league = Bloop.Game.Data.m_leagues[l];

            // Each league is tested on its own threshold, so the order of the list does not matter
            // here.
            if (Bloop.Game.User.m_leaguePoint >= league.m_threshold)
            {
                for (var s = 0; s < league.m_unlockedSkinId.Count; ++s)
                {
                    var skinId = league.m_unlockedSkinId[s];
                    var skin = Bloop.Game.Data.m_skins.Find(x => x.m_id == skinId);

                    if (skin.m_rarity == p_rarity)
                    {
                        if (!Bloop.Game.HasSkin(skinId))
                        {
                            result = true;

                            break;
                        }
                        else
                        {
                            // An owned skin still counts while it has any locked token.
                            var token = Bloop.Game.User.m_tokens.Find(t => t.m_skinId == skinId && !t.Unlocked);

                            if (token != null)
                            {
                                result = true;

                                break;
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    public static void UnlockPromoteSkin(SkinSetting p_setting)
    {
        if (p_setting != null)
        {
        }
    }

    private IEnumerator Unlocking(float p_delay, SkinSetting p_setting)
    {
        yield return new WaitForSeconds(p_delay);

        if (!Bloop.Game.HasSkin(p_setting.m_id))
        {
            Bloop.Game.UnlockSkin(p_setting);

            NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Promotion, p_setting.m_id));
        }
    }

    public static void RandomDaily(out SkinSetting p_skin, out TokenData p_token)
    {
        p_skin = null;
        p_token = null;
        // Seeds UnityEngine.Random with the daily seed, so draws before the reseed at the end
        // repeat for the same seed.
        Random.InitState(DailyOfferSystem.Seed);
        var unlockedSkinIds = new List<int>();

        // Calcul of the unlocked ids
        for (var l = 0; l < Bloop.Game.Data.m_leagues.Count; ++l)
        {
            var league = Bloop.Game.Data.m_leagues[l];

            if (Bloop.Game.User.m_leaguePoint >= league.m_threshold)
            {
                // A skin listed in several reached leagues is added more than once, which Contains
                // below does not mind.
                unlockedSkinIds.AddRange(league.m_unlockedSkinId);
            }
        }

        var shuffledSkins = new List<SkinSetting>();
        shuffledSkins.AddRange(Bloop.Game.Data.m_skins);
        Bloop.Utils.Shuffle(shuffledSkins);

        for (var i = 0; i < shuffledSkins.Count; ++i)
        {
            var skin = shuffledSkins[i];

            // The first unlocked skin in shuffled order decides: an unowned skin is offered
            // itself, and an owned one offers its power-1 token, else its power-2 token; skins
            // with both powers are passed over.
            if (unlockedSkinIds.Contains(skin.m_id))
            {
                if (!Bloop.Game.HasSkin(skin.m_id))
                {
                    p_skin = skin;
                    break;
                }
                else
                {
                    if (!Bloop.Game.HasPower(skin, 1))
                    {
                        p_token = Bloop.Game.User.m_tokens.Find(t => t.m_skinId == skin.m_id && t.m_indexPower == 1 && !t.Unlocked);
                        break;
                    }
                    else if (!Bloop.Game.HasPower(skin, 2))
                    {
                        p_token = Bloop.Game.User.m_tokens.Find(t => t.m_skinId == skin.m_id && t.m_indexPower == 2 && !t.Unlocked);
                        break;
                    }
                }
            }
        }

        // Reseeds from whole seconds since start, so later draws no longer follow the daily seed.
        Random.InitState((int)Time.time);
    }

    public static void Claim(Rarity p_type, out SkinSetting p_skin, out TokenData p_token)
    {
        p_skin = null;
        p_token = null;

        // A user's first Common claim always yields skin 1's power-0 token; the counter is bumped
        // here because the else branch does its own bump at the end.
        if ((p_type == Rarity.Common) && (Bloop.Game.User.m_rewardCounter < 1))
        {
            p_token = Bloop.Game.User.m_tokens.Find(t => t.m_skinId == 1 && t.m_indexPower == 0);
            Bloop.Game.User.m_rewardCounter++;
        }
        else
        {
            // Random.Range with ints excludes 100, giving 0 to 99. For Common, 95-99 (5%) becomes
            // Legendary and 75-94 (20%) becomes Rare; for Rare, 85-99 (15%) becomes Legendary;
            // e.g. Common with 80 becomes Rare.
            var rand = Random.Range(0, 100);

            if ((p_type == Rarity.Common) && (rand >= 95))
            {
                p_type = Rarity.Legendary;
            }
            else if ((p_type == Rarity.Common) && (rand >= 75))
            {
                p_type = Rarity.Rare;
            }
            else if ((p_type == Rarity.Rare) && (rand >= 85))
            {
                p_type = Rarity.Legendary;
            }

            var rewardCommon = new List<SkinSetting>();
            var rewardRare = new List<SkinSetting>();
            var rewardEpic = new List<SkinSetting>();
            var upgradeCommon = new List<TokenData>();
            var upgradeRare = new List<TokenData>();
            var upgradeEpic = new List<TokenData>();

            var playerLeague = Bloop.Game.User.LeagueCurrent;

            for (var i = 0; i < Bloop.Game.Data.m_leagues.Count; ++i)
            {
                var league = Bloop.Game.Data.m_leagues[i];

                if (Bloop.Game.User.m_leaguePoint >= league.m_threshold)
                {
                    for (var j = 0; j < league.m_unlockedSkinId.Count; ++j)
                    {
                        var skinId = league.m_unlockedSkinId[j];
                        var skin = Bloop.Game.Data.m_skins.Find(s => s.m_id == skinId);

                        // Unowned skins are sorted into reward lists by rarity. Owned skins add
                        // their first locked token, preferring power 1 over power 2.
                        if (!Bloop.Game.HasSkin(skinId))
                        {
                            if (skin.m_rarity == Rarity.Common)
                            {
                                rewardCommon.Add(skin);
                            }
                            else if (skin.m_rarity == Rarity.Rare)
                            {
                                rewardRare.Add(skin);
                            }
                            else if (skin.m_rarity == Rarity.Legendary)
                            {
                                rewardEpic.Add(skin);
                            }
                        }
                        else
                        {
                            var token = Bloop.Game.User.m_tokens.Find(t => t.m_skinId == skinId && t.m_indexPower == 1 && !t.Unlocked);

                            if (token == null)
                            {
                                token = Bloop.Game.User.m_tokens.Find(t => t.m_skinId == skinId && t.m_indexPower == 2 && !t.Unlocked);
                            }

                            if (token != null)
                            {
                                if (skin.m_rarity == Rarity.Common)
                                {
                                    upgradeCommon.Add(token);
                                }
                                else if (skin.m_rarity == Rarity.Rare)
                                {
                                    upgradeRare.Add(token);
                                }
                                else if (skin.m_rarity == Rarity.Legendary)
                                {
                                    upgradeEpic.Add(token);
                                }
                            }
                        }
                    }
                }
            }

            // If every list is empty, both outputs stay null and only m_rewardCounter advances.
            if ((rewardCommon.Count > 0) || (rewardRare.Count > 0) || (rewardEpic.Count > 0) || (upgradeCommon.Count > 0) || (upgradeRare.Count > 0) || (upgradeEpic.Count > 0))
            {
                var completed = false;

                // Moves the rarity through Common, Rare, Legendary and back until it finds one
                // with candidates. At least one list is non-empty here, so a match is reached.
                while (!completed)
                {
                    if (((p_type == Rarity.Common) && ((rewardCommon.Count > 0) || (upgradeCommon.Count > 0))) ||
                        ((p_type == Rarity.Rare) && ((rewardRare.Count > 0) || (upgradeRare.Count > 0))) ||
                        ((p_type == Rarity.Legendary) && ((rewardEpic.Count > 0) || (upgradeEpic.Count > 0))))
                    {
                        var skins = rewardCommon;
                        var tokens = upgradeCommon;

                        if (p_type == Rarity.Rare)
                        {
                            skins = rewardRare;
                            tokens = upgradeRare;
                        }
                        else if (p_type == Rarity.Legendary)
                        {
                            skins = rewardEpic;
                            tokens = upgradeEpic;
                        }

                        // Each pass reads the pattern at this rarity's counter and then advances
                        // it, so a kind with no candidates is skipped. E.g. counter 3 (entry 0)
                        // with no tokens but some skins fails, then counter 4 (entry 1) picks a
                        // skin and leaves the counter at 5.
                        while (!completed)
                        {
                            var counter = Bloop.Game.User.m_rewardCommonCounter;

                            if (p_type == Rarity.Rare)
                            {
                                counter = Bloop.Game.User.m_rewardRareCounter;
                            }
                            else if (p_type == Rarity.Legendary)
                            {
                                counter = Bloop.Game.User.m_rewardEpicCounter;
                            }

                            var reward = Rewards[counter % Rewards.Length];

                            if ((reward > 0) && (skins.Count > 0))
                            {
                                p_skin = skins[Random.Range(0, skins.Count)];
                                completed = true;
                            }
                            else if ((reward == 0) && (tokens.Count > 0))
                            {
                                p_token = tokens[Random.Range(0, tokens.Count)];
                                completed = true;
                            }

                            // The counter also advances on the pass that succeeds, so the next
                            // claim of this rarity starts one entry further on.
                            if (p_type == Rarity.Common)
                            {
                                Bloop.Game.User.m_rewardCommonCounter++;
                            }
                            else if (p_type == Rarity.Rare)
                            {
                                Bloop.Game.User.m_rewardRareCounter++;
                            }
                            else if (p_type == Rarity.Legendary)
                            {
                                Bloop.Game.User.m_rewardEpicCounter++;
                            }
                        }
                    }

                    // This still runs after a success, but the loop then ends, so the changed
                    // p_type has no effect.
                    if (p_type == Rarity.Common)
                    {
                        p_type = Rarity.Rare;
                    }
                    else if (p_type == Rarity.Rare)
                    {
                        p_type = Rarity.Legendary;
                    }
                    else if (p_type == Rarity.Legendary)
                    {
                        p_type = Rarity.Common;
                    }
                }
            }

            Bloop.Game.User.m_rewardCounter++;
        }
    }
}
