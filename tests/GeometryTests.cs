/*
 * Checks the geometry types against hand-worked numbers: a 4x4 matrix transform that divides by
 * the homogeneous w, and bounding boxes that combine the extents of their parts while parts with
 * no points leave them unchanged.
 */
using System.Collections.Generic;
using IWBridge.ShapeImport;
using Xunit;

public class GeometryTests
{
    [Fact]
    public void MatrixTransformDividesByW()
    {
        Matrix matrix = new Matrix(new List<Position4d>
        {
            new Position4d(1, 0, 0, 10),
            new Position4d(0, 1, 0, 0),
            new Position4d(0, 0, 1, 0),
            new Position4d(0, 0, 0, 2),
        });
        // With the point taken as (1, 2, 3, 1), the first row gives 1 + 10 = 11 and the last row
        // gives w = 2, so x, y and z come out as 11/2, 2/2 and 3/2.
        Position moved = matrix.Transform(new Position(1, 2, 3));
        Assert.Equal((5.5, 1.0, 1.5), (moved.X, moved.Y, moved.Z));
    }

    [Fact]
    public void BoundingBoxesSpanTheirPartsAndIgnoreEmptyOnes()
    {
        CrossSections crossSections = new CrossSections();
        // The three sections hold two points, one point and none, and each also gets a second loop
        // with no points.
        foreach (Position2d[] points in new[] { new[] { new Position2d(0, 0), new Position2d(2, 1) }, new[] { new Position2d(-1, 3) }, new Position2d[0] })
        {
            CrossSection section = new CrossSection();
            Loop loop = new Loop(true);
            loop.Positions.AddRange(points);
            section.Loops.Add(loop);
            section.Loops.Add(new Loop(false));
            crossSections.Sections.Add(section);
        }
        // Over (0,0), (2,1) and (-1,3), the minimum x of -1 comes from the second section, the
        // minimum y of 0 from the first, and the maxima are 2 and 3.
        Assert.Equal((-1.0, 0.0, 2.0, 3.0), (crossSections.BBox.Min.X, crossSections.BBox.Min.Y, crossSections.BBox.Max.X, crossSections.BBox.Max.Y));

        ExtrudedSection extruded = new ExtrudedSection(true);
        foreach (Position[] points in new[] { new[] { new Position(0, 0, 0), new Position(1, 2, 3) }, new[] { new Position(-4, 5, -6) }, new Position[0] })
        {
            Profile profile = new Profile();
            profile.Positions.AddRange(points);
            extruded.Profiles.Add(profile);
        }
        BBox3d box = extruded.BBox;
        // Over (0,0,0), (1,2,3) and (-4,5,-6), the minima are -4, 0 and -6 and the maxima are 1, 5
        // and 3, each taken per axis from whichever profile holds it.
        Assert.Equal((-4.0, 0.0, -6.0, 1.0, 5.0, 3.0), (box.Min.X, box.Min.Y, box.Min.Z, box.Max.X, box.Max.Y, box.Max.Z));
    }
}
