/*
 * Checks that LocalAxisCurve starts and ends at its world points, eases along the line, bends by
 * its rotation, and reports the end of its time with null. It also checks that resetting the
 * target and clearing behave as expected.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class Curve
{
    /// <summary>
    /// Both points lie off the axes, so the curve's frame is tilted on every axis.
    /// </summary>
    private static readonly Vector3 Start = new Vector3(1, 2, 3), Target = new Vector3(4, -2, 8);

    private static void Near(Vector3 expected, Vector3? actual)
    {
        // A tolerance is used because the world points pass through float rotation math.
        Assert.True(Vector3.Distance(expected, actual.Value) < 1e-3f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void MovesFromStartToTargetInWorldSpace()
    {
        LocalAxisCurve curve = new LocalAxisCurve(1f, Start, Target, 30);

        Near(Start, curve.UpdateCurvePosByNormalizedTime(0));
        Near(Target, curve.UpdateCurvePosByNormalizedTime(1));
        int frames = 0;
        while (curve.UpdateCurvePosByDeltaTime(0.25f) != null)
        {
            frames++;
        }
        // On a total time of 1, steps of 0.25 give points at 0.25, 0.5 and 0.75; the fourth step
        // reaches 1 and returns null.
        Assert.Equal(3, frames);
    }

    [Fact]
    public void EasesInAlongTheLineAndBendsByRotation()
    {
        Vector3 quarter = Start + (Target - Start) * 0.25f;
        // With no rotation the path is straight, and at half time it has covered only a quarter of
        // the way.
        Near(quarter, new LocalAxisCurve(1f, Start, Target).UpdateCurvePosByNormalizedTime(0.5f));

        Vector3 offLine = new LocalAxisCurve(1f, Start, Target, 45).UpdateCurvePosByNormalizedTime(0.5f).Value - quarter;
        // At 45 degrees the tangent is 1, so ConstCurve bends by d·0.5·0.5 = d/4 at half time,
        // with d the start-to-target distance.
        Assert.Equal(Vector3.Distance(Start, Target) / 4, offLine.magnitude, 3);
    }

    [Fact]
    public void NullOnceTheTimeIsUpOrOutsideTheCurve()
    {
        LocalAxisCurve curve = new LocalAxisCurve(1f, Start, Target);

        Assert.NotNull(curve.UpdateCurvePosByDeltaTime(0.5f));
        Assert.Null(curve.UpdateCurvePosByDeltaTime(0.5f));
        Near(curve.UpdateCurvePosByNormalizedTime(0.75f).Value, curve.UpdateCurvePosByDeltaTime(0.25f));
        Assert.Null(curve.UpdateCurvePosByNormalizedTime(-0.01f));
        Assert.Null(curve.UpdateCurvePosByNormalizedTime(1.01f));
    }

    [Fact]
    public void ResetTargetAndClear()
    {
        LocalAxisCurve curve = new LocalAxisCurve(1f, Start, Target, 30);
        Vector3 other = new Vector3(-5, 7, 2);
        // Without a start, ResetTargetVector keeps the old start and only moves the end.
        curve.ResetTargetVector(other);
        Near(other, curve.UpdateCurvePosByNormalizedTime(1));
        curve.ResetTargetVector(Target, other);
        Near(other, curve.UpdateCurvePosByNormalizedTime(0));
        Near(Target, curve.UpdateCurvePosByNormalizedTime(1));

        curve.Clear();
        foreach (string name in new[] { "m_localAxis", "m_localPos" })
        {
            // The cast uses the stub's implicit bool, which is false for null and for a destroyed
            // object.
            Assert.False((GameObject)typeof(LocalAxisCurve).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(curve));
        }
    }
}
