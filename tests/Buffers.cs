/*
 * Checks VertexBufferCache's sharing and reuse rules and SimplePoolSweeper's order of calls. The
 * buffer tests read NGUI.Utils.TotalAllocated, which BufferCache.Take raises only when it makes a
 * new array.
 */
using System;
using Common;
using NGUIBoost;
using UnityEngine;
using Xunit;

public class Buffers
{
    [Fact]
    public void InstancesShareGivenBackArrays()
    {
        long before = NGUI.Utils.TotalAllocated;
        VertexBufferCache<Vector3> geometry = new VertexBufferCache<Vector3>();
        // A request for 40 is made as a 64-element array; for 12-byte Vector3s that adds 768 to
        // the counter.
        Vector3[] vertices = geometry.Request(40);
        long allocated = NGUI.Utils.TotalAllocated;
        geometry.Release(vertices, 40);

        Assert.True(allocated > before);
        Assert.Same(vertices, new VertexBufferCache<Vector3>().Request(40));
        // The counter stays the same because the second request is served from the kept array.
        Assert.Equal(allocated, NGUI.Utils.TotalAllocated);
    }

    [Theory]
    [InlineData(1, 2)]
    [InlineData(2, 4)]
    [InlineData(8, 16)]
    [InlineData(9, 16)]
    public void ArraysHaveAPowerOfTwoLength(int size, int length)
    {
        // The length is the next power of two above size, even when size already is one: 2 gives 4
        // and 8 gives 16.
        Assert.Equal(length, new VertexBufferCache<Vector4>().Request(size).Length);
    }

    [Fact]
    public void AGivenBackArrayComesBackCleared()
    {
        VertexBufferCache<Color> colors = new VertexBufferCache<Color>();
        Color[] written = colors.Request(4);
        Array.Fill(written, new Color(1, 1, 1, 1), 0, 3);
        colors.Release(written, 3);

        Assert.Same(written, colors.Request(4));
        // Take clears only the 3 dirty elements; the fourth was never written, so the whole array
        // reads as default.
        Assert.All(written, c => Assert.Equal(default(Color), c));
    }

    [Fact]
    public void TheLessDirtyArrayIsHandedOutFirst()
    {
        VertexBufferCache<int> cache = new VertexBufferCache<int>();
        int[] clean = cache.Request(100), dirty = cache.Request(100);
        cache.Release(clean, 10);
        cache.Release(dirty, 100);

        // Arrays in one bucket come back last in, first out, so this order holds only if dirt 10
        // and dirt 100 fall into different buckets, the lower one handed out first.
        Assert.Same(clean, cache.Request(100));
        Assert.Same(dirty, cache.Request(100));
    }

    [Fact]
    public void SweepRunsEachRegistrationAndThoseAddedDuringIt()
    {
        int pool = 0, late = 0;
        Action sweepPool = () => pool++;
        SimplePoolSweeper.Register(sweepPool);
        SimplePoolSweeper.Register(sweepPool);
        SimplePoolSweeper.Register(() =>
        {
            if (late == 0)
            {
                SimplePoolSweeper.Register(() => late++);
            }
        });

        SimplePoolSweeper.Sweep();
        // The duplicate registration runs twice, and the one added during the sweep runs in that
        // same sweep.
        Assert.Equal(2, pool);
        Assert.Equal(1, late);
    }
}
