using UnityEngine;
using Xunit;

// The engine stand-in's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        MainScene.Open();
        Run(1);
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.RunFrame(MainScene.FrameTime);
        }
    }

    [Fact]
    public void StartPlacesTheBasesAndCentresTheCamera()
    {
        int[,] map = MapController.instance.VerboseMap();
        Assert.Equal(100, map[1, 4]);
        Assert.Equal(200, map[14, 4]);
        Vector3 camera = Camera.main.transform.position;
        Assert.Equal((7.5f, 4f, -10f), (camera.x, camera.y, camera.z));
    }
}
