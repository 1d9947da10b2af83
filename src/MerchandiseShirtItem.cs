/*
 * Merchandise item whose top sprite comes from the fan team's shirt pattern. base.init runs the
 * base setup synchronously first, so the sprite set there, big or not, is then replaced with the
 * one MerchandiseManager gives.
 */
using UnityEngine;

public class MerchandiseShirtItem : MerchandiseItem {

    public string[] shirtTypes;

    public Sprite[] topShirtSprites;
    
    FanTeam fanTeam;

    public override void init(FanTeam teamData, bool haveUnlocked, string merchReference, MerchandiseItemInfoPanel infoPanel,
                        bool _displayOnly, bool useBig) {

        base.init(teamData, haveUnlocked, merchReference, infoPanel, _displayOnly, useBig);

        fanTeam = teamData;

        initShirtDetails();
    }

    void initShirtDetails() {
        topRenderer.sprite = MerchandiseManager.instance.getTopSpriteForShirtType(fanTeam.shirtPattern);
    }
    
}
