// Does Unity's part for the game's scripts, and no more: builds the scene that they expect, adds two garden
// objects as their prefab would make them, runs frames in real time, taps one object and prints the garden.
using System;
using System.Threading;
using UnityEngine;

GardenScene.Build();
BaseSprite bench = GardenScene.AddObject("bench", 2, 3);
bench.SaveData.BuldingCompleted = true;
BaseSprite fountain = GardenScene.AddObject("fountain", 5, 6);
fountain.SaveData.TimeWillComplete = GameEconomy.CurrentTime.AddSeconds(fountain.Information.TimeToBuild);
GardenScene.Run(1f);
Console.WriteLine($"fountain building: {fountain.SaveData.ProgressBuilt:P0}");
GardenScene.Run(fountain.Information.TimeToBuild);
EasyTouch.Tap(bench.transform.FindChild("01Sprite").gameObject);
GardenScene.Run(0.1f);
foreach (BaseSprite o in new[] { bench, fountain }) {
    string built = o.SaveData.BuldingCompleted ? "built" : $"building {o.SaveData.ProgressBuilt:P0}";
    Vector2 cell = o.Runtime.GridPosition.Data.GridPosition;
    Console.WriteLine($"{o.MyName} at ({cell.x}, {cell.y}): {o.Status}, {built}");
}
Console.WriteLine($"player: {Main.main.player.Coins} coins, {Main.main.player.XP} XP");

public static class GardenScene {
    /// <summary>The scene that the scripts expect: the grid, the wrappers, a 10 x 10 map, the garden with one
    /// gardener, the player with 100 coins and the camera. It empties the scene first.</summary>
    public static void Build() {
        Engine.Clear();
        new GameObject("Grid").AddComponent<GFRectGrid>();
        Tagged("CameraWrapper").AddComponent<CameraZoom>();
        Tagged("2DWrapper");
        Tagged("2DCamera");
        Tagged("IsoObjectsWrapper");
        GameObject map = Inactive("IsoManager", null);
        IsoManager iso = map.AddComponent<IsoManager>();
        iso.Width = 10;
        iso.Height = 10;
        map.SetActive(true);
        Gardener gardener = new GameObject("Gardener").AddComponent<Gardener>();
        new GameObject("Garden").AddComponent<Garden>().Gardeners.Add(gardener);
        new GameObject("Main").AddComponent<Main>().player.Coins = 100;
    }

    /// <summary>A garden object as its prefab makes it: the root with BaseSprite on cell (x, y), its front and
    /// base sprites, and a footprint of two cells, (x, y) and the row behind it.</summary>
    public static BaseSprite AddObject(string name, int x, int y) {
        GameObject root = Inactive(name, null);
        BaseSprite sprite = root.AddComponent<BaseSprite>();
        sprite.MyName = name;
        sprite.Information.Selectable = true;
        sprite.Information.TimeToBuild = 2f;
        sprite.Information.TimeToRemove = 1f;
        sprite.Information.XPonBuy = 10;
        sprite.Information.XPonRemove = 5;
        sprite.Information.PriceCoinRemove = 20;
        root.GetComponent<CTileSnap>().Data.GridPosition = new Vector2(x, y);
        Inactive("01Sprite", root).AddComponent<tk2dSprite>().SetSprite(name);
        Inactive("02Base", root).AddComponent<tk2dSprite>();
        BaseGrid grid = root.AddComponent<BaseGrid>();
        for (int row = 0; row < 2; row++) {
            DragObjectMobile cell = Inactive("Cell" + row, root).AddComponent<DragObjectMobile>();
            cell.GridPosition = new Vector2(0, row);
            grid.GridObjectsInfo.Add(cell);
            grid.GridObjects.Add(Inactive("GridSprite", cell.gameObject).AddComponent<tk2dSprite>());
        }
        root.SetActive(true);
        return sprite;
    }

    /// <summary>Runs frames in real time, about sixty a second, for that many seconds.</summary>
    public static void Run(float seconds) {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        do {
            Engine.RunFrame();
            Thread.Sleep(16);
        } while (DateTime.Now < end);
    }

    private static GameObject Tagged(string tag) {
        GameObject go = new GameObject(tag);
        go.tag = tag;
        return go;
    }

    // An object whose components wait for their Awake until the whole object is filled in.
    private static GameObject Inactive(string name, GameObject parent) {
        GameObject go = new GameObject(name);
        if (parent) {
            go.transform.parent = parent.transform;
        }
        else {
            go.SetActive(false);
        }
        return go;
    }
}
