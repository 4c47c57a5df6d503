// Panel names; each is also the name of its prefab under Resources/UI.
public enum UIPnlName
{
    MainUI,
    LoadingUI,
    DialogUI,
    BattleTeamUI,
    PvpUI,
    ShopUI,
    SkinInfoUI,
    CollectUI,
    ReNameUI,
    SelectSkinUI,
    OtherShopUI,
    GoldShopUI,
    HelpUI,
    SpriteInfoUI,
    CongratsUI,
}

public enum UILayerEnum
{
    Default,
    Dialog,
}

// What a tapped map entity is: a trainer, a dinosaur or a lure box.
public enum RayType
{
    Monster,
    Pet,
    Player,
}
