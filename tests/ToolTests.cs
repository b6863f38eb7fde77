// Jobs 8 and 9: a dropped card flies to Daifu and upgrades his gun; a tree sells a tool for sun;
// then BuyTool with and without infinite sun.
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolTests : GameTest
{
    [Fact]
    public void ADroppedDamageCardFliesToDaifuAndRaisesTheGunDamage()
    {
        Load("Level_1");
        Frames(2);
        // The spawned damage card is initialised by hand. Within 45 frames it has flown within 3
        // units of Daifu while the gun still has its starting -20 damage.
        var card = Center.SpawnATool(new Vector3(5, 1, 0), ToolsType.伤害提升);
        card.GetComponent<道具>().Init();
        Frames(45);
        Assert.True(Vector2.Distance(card.transform.position, Player.transform.position) < 3);
        Assert.Equal(-20, Player.HandGun.Damage);
        // Twenty frames later the card is gone, Damage is -60 and the pickup text has been
        // printed.
        Frames(20);
        Assert.False(card.activeSelf);
        Assert.Equal(-60, Player.HandGun.Damage);
        Assert.Contains("text: 字: +45伤害", Lines);
    }

    // an endless run with a tree planted beside Daifu, as Infinit_Mode plants them ahead
    static Tree PlantTree(int sun, float away = 2)
    {
        // PlantTree loads the endless scene and takes a tree from the pool, away units right of
        // Daifu. It gives him the sun, then touches the tree one unit above its position.
        Load("Infinit_Mode");
        Frames(10);
        var tree = Center.GetObject("智慧树", Player.transform.position + Vector3.right * away).GetComponent<Tree>();
        tree.Init(0);
        Player.AddSunAmount(sun);
        Frames(2);
        var cam = Camera.main.transform.position;
        // The world point becomes screen pixels around centre (960, 540) at 54 pixels per unit
        // from the camera. For example, a tree 2 right of the camera and level with it maps to
        // (1068, 594).
        Host.Touch(960 + (tree.transform.position.x - cam.x) * 54, 540 + (tree.transform.position.y + 1 - cam.y) * 54);
        return tree;
    }

    [Fact]
    public void ATouchOnANearTreeBuysAToolForItsPrice()
    {
        var tree = PlantTree(1000);
        // The touch charges at once, lowering sun by the tree's private cost field read by name.
        // Within 30 frames a chime plays and a tool exists.
        Assert.Equal(1000 - (int)Build.Get(tree, "cost"), Player.AllSun);
        Frames(30);
        Assert.Contains("sound: chime", Lines);
        Assert.NotEmpty(EngineHost.FindAll<道具>());
    }

    [Fact]
    public void WithoutEnoughSunATreeSellsNothing()
    {
        // With only 100 sun nothing is charged, the tree's icon stays shown and no tool appears.
        var tree = PlantTree(100);
        Frames(30);
        Assert.Equal(100, Player.AllSun);
        Assert.True(tree.Icon.activeSelf);
        Assert.Empty(EngineHost.FindAll<道具>());
    }

    [Fact]
    public void ATouchOnATreeOutOfDaifusReachCostsNoSun()
    {
        // At 6 units away, rather than the default 2, the touch charges nothing and spawns no
        // tool.
        PlantTree(1000, 6);
        Frames(30);
        Assert.Equal(1000, Player.AllSun);
        Assert.Empty(EngineHost.FindAll<道具>());
    }

    [Fact]
    public void InfiniteSunBuysWithoutSpendingAndOffItTheSunMustSuffice()
    {
        Load("Level_1");
        Frames(2);
        Player.AddSunAmount(100);
        // With 100 sun, BuyTool refuses 300 and charges 60, leaving 40. With infinite sun on, 300
        // succeeds and the 40 stays.
        Assert.False(Center.BuyTool(300));
        Assert.True(Center.BuyTool(60));
        Assert.Equal(40, Player.AllSun);
        Host.Click("无限阳光");
        Assert.True(Center.BuyTool(300));
        Assert.Equal(40, Player.AllSun);
    }
}
