using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : SceneTest
{
    static GameObject Off(GameObject g) { g.SetActive(false); return g; }
    static Vector3 At(GameObject g) { return g.transform.position; }
    static int Order(GameObject g) { return g.GetComponent<SpriteRenderer>().sortingOrder; }
    static void Near(float x, float y, Vector3 p) { Assert.Equal(new Vector3(x, y, 0).ToString(), p.ToString()); }

    // Presses on g, moves the pointer through the points, releases at the last.
    static void DragTo(GameObject g, params Vector3[] path)
    {
        Press(At(g).x, At(g).y);
        foreach (Vector3 p in path) Move(p.x, p.y);
        Release(path.Last().x, path.Last().y);
    }

    DressUpScene Dressing()
    {
        DressUpScene d = Add<DressUpScene>(Go("DressUp"));
        GameObject teacher = Go("Teacher", 0, 0, 2, 4);
        d.mainCharacterArea = Add<BoxCollider2D>(teacher);
        Add<Animator>(teacher);
        d.arrayOfDressesOnGirl = new[] { Go("Dress0", 0, 0, 0, 0, teacher), Off(Go("Dress1", 0, 0, 0, 0, teacher)) };
        d.dressingPanel = Go("Panel", 6);
        d.arrayOfDressesToDrag = new[] { Off(Go("Drag0", 6, 2, 1, 1)), Off(Go("Drag1", 6, -2, 1, 1)) };
        d.openBag = Go("OpenBag", -6, 1, 1.5f, 1.5f).GetComponent<SpriteRenderer>();
        d.closeBag = Off(Go("CloseBag", -6, 1));
        d.arrayOfItem.AddRange(new[] { Go("Book", -9, -1, 0.5f, 0.5f), Go("Pen", -8, -1, 0.5f, 0.5f) });
        d.nextButton = Off(Go("Next"));
        d.focusOnThingsArrangingButton = Off(Go("Focus"));
        d.indicator = Go("Indicator");
        d.hitPS = Add<ParticleSystem>(Go("Hit"));
        d.fireworkPS = Add<ParticleSystem>(Go("Firework"));
        return d;
    }

    [Fact]
    public void DressedTeacherPacksTheBag()
    {
        SchoolSelection.arrayOfScenePlayed[2] = false;
        DressUpScene d = Dressing();
        Seconds(1);
        Press(6, -2);
        d.SelectDressAt(1);
        Move(0, 0);
        Assert.False(d.arrayOfDressesOnGirl[0].activeSelf || d.arrayOfDressesToDrag[1].activeSelf);
        Assert.True(d.arrayOfDressesOnGirl[1].activeSelf && d.focusOnThingsArrangingButton.activeSelf);
        Assert.True(Logged("Animator Teacher: TeacherCharacter_CHANGING") && Logged("AudioSource Effects: one shot cheer"));
        Release(0, 0);
        d.FocusOnTableArea();
        Seconds(2.1f);
        Assert.Equal(3.2f, Camera.main.orthographicSize, 3);
        foreach (GameObject item in d.arrayOfItem.ToArray())
        {
            DragTo(item, At(d.openBag.gameObject));
            Seconds(1);
            Assert.Equal(d.openBag.transform, item.transform.parent);
        }
        Seconds(1);
        Assert.True(d.closeBag.activeSelf && !d.openBag.gameObject.activeSelf && d.nextButton.activeSelf && SchoolSelection.arrayOfScenePlayed[2]);
        Assert.Equal(9.6f, Camera.main.orthographicSize, 3);
    }

    [Fact]
    public void DressDroppedOutsideHidesAndItemsWaitForTheTable()
    {
        DressUpScene d = Dressing();
        Seconds(1);
        GameObject dress = d.arrayOfDressesToDrag[0];
        Press(6, 0);
        d.SelectDressAt(0);
        Move(3, 3);
        Release(3, 3);
        Assert.False(dress.activeSelf || d.focusOnThingsArrangingButton.activeSelf || d.indicator.activeSelf);
        Near(6, 2, At(dress));
        Assert.True(d.arrayOfDressesOnGirl[0].activeSelf);
        DragTo(d.arrayOfItem[0], At(d.openBag.gameObject));
        Assert.Equal(2, d.arrayOfItem.Count);
    }

    PlayGroundMiniGames Playground()
    {
        PlayGroundMiniGames p = Add<PlayGroundMiniGames>(Go("Playground"));
        p.indicator = Go("Indicator");
        p.hitPS = Add<ParticleSystem>(Go("Hit"));
        p.fireworkPS = Add<ParticleSystem>(Go("Firework"));
        p.mudPS = Add<ParticleSystem>(Go("MudPS"));
        p.mudLevelingSound = new AudioClip { name = "level" };
        GameObject dig = Go("DigPlace", -2, -1.5f, 2, 1), cart = Go("Cart", 9, 0, 3, 1);
        p.digPlace = dig.GetComponent<SpriteRenderer>();
        p.cartObject = cart.transform;
        Go("tyre", 9, -0.5f, 0.5f, 0.5f, cart);
        p.TrowelTool = Go("Trowel", 9.24f, 0.93f, 0.6f, 0.3f, cart);
        Add<PolygonCollider2D>(p.TrowelTool);
        Go("Tip", 9.4f, 0.93f, 0, 0, p.TrowelTool);
        for (int i = 0; i < 2; i++)
        {
            Off(Go("Mud" + i, -2, -1.5f, 1, 0.5f, dig));
            p.arrayOfMuds.Add(Go("Mud" + i, 8 + 2 * i, 0.3f, 0.4f, 0.3f, cart).GetComponent<SpriteRenderer>());
        }
        Go("Shade", -2, -1.5f, 2, 1, dig);
        p.glassObject = Go("Grass", 12, -2, 1, 0.5f);
        GameObject net = Go("Net", -12.3f, 1, 1, 1), popup = Go("Popup", -9.6f, 0);
        p.netArea = Add<BoxCollider2D>(net);
        p.netFrame = net.GetComponent<SpriteRenderer>();
        p.fixedFrame = new Sprite { name = "fixed" };
        p.netRepairingPopup = popup;
        p.BrokenNet = Go("BrokenNet", -8.6f, 1, 1, 1, popup);
        p.glueBottle = Go("Glue", -9.6f, -4, 0.4f, 0.4f, popup);
        Add<PolygonCollider2D>(p.glueBottle);
        for (int i = 0; i < 3; i++)
            p.arrayOfWhiteDots.Add(Add<BoxCollider2D>(Go("Dot" + i, -8.6f + i, -2, 0.2f, 0.2f, popup)));
        p.newNetObject = Go("NewNet", -1.6f, 2, 1, 1, popup);
        p.redNetRing = Go("Ring", -10.933f, 1.156f, 1, 1, popup).GetComponent<SpriteRenderer>();
        popup.transform.localScale = Vector3.zero;
        p.nextButton = Off(Go("Next"));
        return p;
    }

    [Fact]
    public void PlaygroundHoleIsFilledAndNetMended()
    {
        PlayGroundMiniGames p = Playground();
        Vector3 hole = At(p.digPlace.gameObject);
        Seconds(0.5f);
        DragTo(p.digPlace.gameObject, hole);
        Seconds(1);
        Assert.Equal(2.63f, p.cartObject.position.x, 3);
        foreach (SpriteRenderer mud in p.arrayOfMuds.ToArray())
        {
            DragTo(p.TrowelTool, At(mud.gameObject), hole);
            Assert.Equal(p.TrowelTool.transform.GetChild(0), mud.transform.parent);
            Seconds(5);
            Assert.True(p.digPlace.transform.Find(mud.name).gameObject.activeSelf && mud == null);
        }
        DragTo(p.TrowelTool, hole);
        Assert.True(Logged("AudioSource Loop: plays level (loop)") && p.mudPS.isPlaying);
        Seconds(5);
        Assert.True(p.digPlace.transform.Find("Shade").GetComponent<SpriteRenderer>().color.a == 0 && !p.mudPS.isPlaying);
        Assert.Equal(10, p.cartObject.position.x, 3);
        Assert.Equal(0, Order(p.TrowelTool));
        DragTo(p.glassObject, hole);
        Seconds(4.6f);
        Assert.True(p.part1 && !p.digPlace.gameObject.activeSelf);
        Assert.Equal(-9.6f, Camera.main.transform.position.x, 3);

        DragTo(p.netArea.gameObject, At(p.netArea.gameObject));
        Seconds(1);
        DragTo(p.BrokenNet, At(p.BrokenNet));
        Seconds(1);
        DragTo(p.glueBottle, p.arrayOfWhiteDots.Select(d => At(d.gameObject)).ToArray());
        Assert.Empty(p.arrayOfWhiteDots);
        Seconds(2);
        DragTo(p.newNetObject, At(p.redNetRing.gameObject));
        Seconds(1);
        Assert.True(p.netFrame.sprite == p.fixedFrame && p.nextButton.activeSelf);
    }

    [Fact]
    public void TrowelWaitsForTheCartAndGoesBackWhenLetGo()
    {
        PlayGroundMiniGames p = Playground();
        Seconds(0.5f);
        DragTo(p.TrowelTool, new Vector3(0, 3));
        Near(9.24f, 0.93f, At(p.TrowelTool));
        DragTo(p.digPlace.gameObject, At(p.digPlace.gameObject));
        Seconds(1.1f);
        Vector3 start = At(p.TrowelTool);
        DragTo(p.TrowelTool, new Vector3(0, 3));
        Near(start.x, start.y, At(p.TrowelTool));
        Assert.True(Order(p.TrowelTool) == 0 && p.arrayOfMuds.All(m => m.transform.parent == p.cartObject));
    }

    BunGeneratorScript Generator(string tag, float x, GameObject plate)
    {
        GameObject prefab = Go(tag + "Prefab", 20, 20, 0.5f, 0.5f);
        prefab.tag = tag;
        prefab.GetComponent<SpriteRenderer>().sortingOrder = 10;
        BunGeneratorScript g = Add<BunGeneratorScript>(Go(tag + "Box", x, -3, 1, 1));
        Add<BoxCollider2D>(g.gameObject);
        g.prefabToGenerate = prefab;
        g.nameToAttachWith = tag;
        g.arrayOfObjectsArea.Add(plate);
        return g;
    }

    BunGeneratorScript[] generators;

    Transform[] Plate(params string[] tags)
    {
        MainScript m = Add<MainScript>(Go("Main"));
        m.firstCharacter = Go("Character", -8, 0);
        m.indicator = Enumerable.Range(0, 6).Select(i => Go("Hint" + i)).ToArray();
        GameObject plate = Go("Plate"), bun = Go("Bun", 0, 0, 2, 1, plate);
        Add<PolygonCollider2D>(bun);
        generators = tags.Select((t, i) => Generator(t, 3 + 2 * i, plate)).ToArray();
        return Enumerable.Range(0, 3).Select(i => Go("Slot" + i, i * 0.5f - 0.5f, 0, 0, 0, bun).transform).ToArray();
    }

    // Serves the item of generator i to (tx, ty); returns it.
    GameObject Serve(int i, float tx, float ty)
    {
        Press(3 + 2 * i, -3);
        GameObject item = generators[i].selectedItem;
        Move(tx, ty);
        Release(tx, ty);
        return item;
    }

    [Fact]
    public void ItemServedOnThePlateTakesTheNearestSlot()
    {
        MainScript.isRunningForTheFirstTime = false;
        Transform[] slots = Plate("Cheese");
        Press(3, -3);
        Release(3, -3);
        Assert.Null(GameObject.Find("Cheese"));
        Seconds(1);
        Assert.True(MainScript.isFirstCharacterArrived);
        Press(3, -3);
        GameObject item = GameObject.Find("Cheese");
        Assert.Equal(110, Order(item));
        Move(0.4f, 0.3f);
        Near(0.4f, 0.3f, At(item));
        Release(0.4f, 0.3f);
        Assert.Equal(slots[2], item.transform.parent);
        Near(0.5f, 0, At(item));
        Assert.Equal(50, Order(item));
    }

    [Fact]
    public void PlateRejectsTheSameTagAndDropsOutside()
    {
        MainScript.isRunningForTheFirstTime = false;
        Transform[] slots = Plate("Cheese", "Ham");
        Seconds(1.1f);
        Serve(0, 0.4f, 0.3f);
        GameObject again = Serve(0, -0.5f, 0), outside = Serve(1, 4, 4);
        Assert.True(again == null && outside == null && slots[0].childCount == 0);
        GameObject ham = Serve(1, 0.4f, -0.2f);
        Assert.Equal(slots[1], ham.transform.parent);
        Assert.Equal(100, Order(ham));
    }

    [Fact]
    public void TutorialWaitsForAppleAndRedJuice()
    {
        MainScript.isRunningForTheFirstTime = MainScript.isAppleDone = true;
        MainScript.isSandWichDone = MainScript.isRedJuiceDone = false;
        Transform[] slots = Plate("Bread");
        GameObject[] hint = MainScript.instance.indicator;
        Off(hint[3]);
        Off(hint[5]);
        Seconds(1.1f);
        Serve(0, 0, 0);
        Assert.True(GameObject.Find("Bread") == null && hint[2].activeSelf && slots.All(s => s.childCount == 0));
        MainScript.isRedJuiceDone = true;
        Press(3, -3);
        Assert.True(hint[3].activeSelf && !hint[2].activeSelf);
        Move(4, 4);
        Release(4, 4);
        Assert.True(hint[2].activeSelf && !hint[3].activeSelf);
        Serve(0, 0, 0);
        Assert.True(MainScript.isSandWichDone && hint[5].activeSelf && !hint[3].activeSelf && slots[1].childCount == 1);
    }
}
