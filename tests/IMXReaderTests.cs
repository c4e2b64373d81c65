/*
 * Runs IMXReader against the sample model in the test output directory and against inputs that are
 * not a model, and builds a native Road record by hand in pinned memory to check the managed Road
 * read from it. Each reader is disposed by a using block. The expected values (version,
 * fingerprint, the deck-1 mesh of object 7, the SAT record d-1) tie these tests to the contents of
 * sample.imx.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IWBridge.ShapeImport;
using Xunit;

public class IMXReaderTests
{
    /// <summary>
    /// Resolved against the test's base directory, so sample.imx has to be in the build output.
    /// </summary>
    private static readonly String SamplePath = Path.Combine(AppContext.BaseDirectory, "sample.imx");

    [Fact]
    public void ReadsVersionAndFingerprintOnlyFromAModel()
    {
        using (IMXReader reader = new IMXReader(SamplePath))
        {
            Assert.Equal("3.2", reader.ImxVersion());
            Assert.Equal("7c1e-44", reader.ImxFingerprintId());
        }
        // A temporary file holding plain text, which is not XML, gives a file that exists but is
        // no model; the missing path gives one that does not exist.
        String notAModel = Path.GetTempFileName();
        File.WriteAllText(notAModel, "not a model");
        foreach (String fileName in new[] { Path.Combine(AppContext.BaseDirectory, "missing.imx"), notAModel })
        {
            // For both cases every reader call gives an empty result rather than throwing: empty
            // strings for version, fingerprint and SAT text, and no meshes.
            using (IMXReader reader = new IMXReader(fileName))
            {
                Assert.Equal("", reader.ImxVersion());
                Assert.Equal("", reader.ImxFingerprintId());
                Assert.Empty(reader.ReadOptimizedMeshes(new List<long> { 7 }, true));
                Assert.Equal("", reader.PullAcisDataFromSourceRecord(new AcisGeometry("g-1", "Structure", "s-1", "d-1", null, 0, "Deck")));
            }
        }
        File.Delete(notAModel);
    }

    [Fact]
    public void ReadsAFeaturesMeshesWithAndWithoutMergedVertices()
    {
        Feature deck = new Feature();
        deck.ObjIds.Add(7);
        using (IMXReader reader = new IMXReader(SamplePath))
        {
            // With merging off, the six stored positions come back as they are, with one index per
            // position.
            List<Mesh> plain = reader.ReadOptimizedMeshes(deck, false);
            Mesh mesh = Assert.Single(plain);
            Assert.Equal("deck-1", mesh.Key);
            Assert.Equal("Deck", mesh.Name);
            Assert.Equal(6, mesh.Positions.Count);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.Indices);

            // With merging on, the index list 0 1 2 0 2 3 shows that stored vertices 3 and 4
            // repeat vertices 0 and 2, so the two triangles share them and only vertex 5 is new,
            // giving four positions.
            Mesh merged = Assert.Single(reader.ReadOptimizedMeshes(deck, true));
            Assert.Equal(4, merged.Positions.Count);
            Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, merged.Indices);
            // The one new vertex keeps its place after the three from the first triangle, at index
            // 3, with the value (0, 1, 0).
            Assert.Equal((0.0, 1.0, 0.0), (merged.Positions[3].X, merged.Positions[3].Y, merged.Positions[3].Z));
        }
    }

    [Fact]
    public void PullsTheSatTextOfTheGeometrysRecord()
    {
        using (IMXReader reader = new IMXReader(SamplePath))
        {
            // The record is found by data guid d-1 together with index 0; its SAT text runs from
            // the header to the End-of-ACIS-data marker.
            String sat = new AcisGeometry("g-1", "Structure", "s-1", "d-1", null, 0, "Deck").PullDataFromSourceRecord(reader);
            Assert.StartsWith("700 0 1 0\n@8 ACIS 7.0", sat);
            Assert.EndsWith("#\nEnd-of-ACIS-data", sat);
            // A data guid that matches no record gives an empty string.
            Assert.Equal("", new AcisGeometry("g-2", "Structure", "s-1", "d-9", null, 0, "Deck").PullDataFromSourceRecord(reader));
        }
    }

    [Fact]
    public unsafe void RoadReadsTheNativeRoadAndItsKeySections()
    {
        long[] objIds = { 7, 9 };
        // The trailing zero byte terminates the narrow string that Road reads, and the expected
        // value further down has no zero in it.
        byte[] json = System.Text.Encoding.UTF8.GetBytes("{\"points\":[]}\0");
        // The stations are set out of order, 250 then 100, and only the second section gets a
        // guid, so the check at station 100 shows which native section it came from.
        alx.ShapeExport.Road.KeySection[] sections = new alx.ShapeExport.Road.KeySection[2];
        sections[0].Station = 250;
        sections[1].Station = 100;
        // The fixed blocks pin the strings, the JSON bytes, the ids and the sections, so the raw
        // pointers stored in the native Road stay valid while Road reads them.
        fixed (char* id = "road-1", alignmentGuid = "a-1", alignmentName = "Main", sectionGuid = "ks-1")
        fixed (byte* alignmentJson = json)
        fixed (long* roadObjIds = objIds)
        fixed (alx.ShapeExport.Road.KeySection* roadSections = sections)
        {
            roadSections[1].Base.Guid.Chars = sectionGuid;
            // The Road struct is built on the stack; its Base feature carries the id and the two
            // object ids.
            alx.ShapeExport.Road native = new alx.ShapeExport.Road();
            native.Base.Id.Chars = id;
            native.Base.ObjIds = roadObjIds;
            native.Base.ObjIdCount = 2;
            native.AlignmentGuid.Chars = alignmentGuid;
            native.AlignmentName.Chars = alignmentName;
            native.Alignment3dJson.Chars = (sbyte*)alignmentJson;
            native.HasStructures = true;
            native.StructureRangeStartStation = 120;
            native.StructureRangeEndStation = 180;
            native.StructureRangeStartDistance = 20;
            native.StructureRangeEndDistance = 80;
            native.StartDistanceAlongAlignment = 5;
            native.EndDistanceAlongAlignment = 300;
            native.KeySections = roadSections;
            native.KeySectionCount = 2;

            // Road is built from the pointer while everything is still pinned.
            Road road = new Road(&native);
            Assert.Equal("road-1", road.ID);
            Assert.Equal(new List<long> { 7, 9 }, road.ObjIds);
            Assert.Equal(("a-1", "Main", "{\"points\":[]}"), (road.AlignmentGuid, road.AlignmentName, road.Alignment3dJson));
            Assert.True(road.HasStructures);
            Assert.Equal((120.0, 180.0, 20.0, 80.0), (road.StructureRangeStartStation, road.StructureRangeEndStation, road.StructureRangeStartDistance, road.StructureRangeEndDistance));
            Assert.Equal((5.0, 300.0), (road.StartDistanceAlongAlignment, road.EndDistanceAlongAlignment));
            // Key sections are keyed by station, so the keys are 100 and 250 whatever order the
            // dictionary keeps, and the entry at 100 is the second native section, which carries
            // guid ks-1.
            Assert.Equal(new[] { 100.0, 250.0 }, new SortedSet<double>(road.KeySections.Keys));
            Assert.Equal(100, road.KeySections[100].Station);
            Assert.Equal("ks-1", road.KeySections[100].Guid);
        }
    }
}
