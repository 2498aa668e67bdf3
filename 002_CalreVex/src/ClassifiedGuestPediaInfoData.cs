/*
 * Editor tool that builds two lookups from the guest assets: each guest's effect by guest id, and
 * the list of guests in each team by team id. Both dictionaries are rebuilt on each run, by linear
 * scans over the effect and guest lists.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "ClassifiedGuestPediaInfoData", menuName = "CalreVex/GuestPeida/Classified Guestpaida", order = 0)]
public class ClassifiedGuestPediaInfoData : SerializedScriptableObject
{
    [SerializeField]
    private GuestInfoData guestData;

    [SerializeField]
    private GuestEffectInfoData guestEffect;

    [SerializeField]
    private GuestTeamInfoData guestTeam;

    [SerializeField]
    private Dictionary<int, List<GuestInfo>> guestInfoByTeam;
    public Dictionary<int, List<GuestInfo>> GuestInfoByTeam
    {
        get { return guestInfoByTeam; }
    }

    [SerializeField]
    private Dictionary<int, GuestEffectInfo> guestEffectByGuest;
    public Dictionary<int, GuestEffectInfo> GuestEffectByGuest
    {
        get { return guestEffectByGuest; }
    }


    [ContextMenu("Classify Guest by Team, Effect")]
    public void ClassifyQuestByRoom()
    {
        guestEffectByGuest = new Dictionary<int, GuestEffectInfo>(guestData.guestInfos.Count);
        foreach (var guest in guestData.guestInfos)
        {
            // For a repeated guest id only the first guest's effect is kept; later duplicates are
            // skipped instead of throwing.
            if (!guestEffectByGuest.ContainsKey(guest.Id))
            {
                // Takes the first effect whose Id equals the guest's EffectId; with no match the
                // stored value is the type's default, null for a class.
                var effect = guestEffect.guestEffectInfos.FirstOrDefault(x => x.Id == guest.EffectId);
                guestEffectByGuest.Add(guest.Id, effect);
            }
        }

        guestInfoByTeam = new Dictionary<int, List<GuestInfo>>(guestTeam.guestTeamInfos.Count);
        foreach (var team in guestTeam.guestTeamInfos)
        {
            // A repeated team id is skipped. Each team gets all guests whose Team equals its id,
            // in guest order, and an empty list if none match. Guests whose team is not listed
            // appear in no list.
            if (!guestInfoByTeam.ContainsKey(team.Id))
            {
                guestInfoByTeam.Add(team.Id, guestData.guestInfos.Where(x => x.Team == team.Id).ToList());
            }
        }
    }
}
