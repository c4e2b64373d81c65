using System;
using IWBridge.ShapeImport;

// Prints an IMX file's version and fingerprint id, an object's meshes and the SAT text of an ACIS record.
// Usage: dotnet run --project example -- example/sample.imx 7 d-1
public static class Program
{
    #region Methods 

    public static void Main(String[] args)
    {
        using (IMXReader reader = new IMXReader(args[0]))
        {
            Console.WriteLine("version: " + reader.ImxVersion());
            Console.WriteLine("fingerprint id: " + reader.ImxFingerprintId());
            Feature feature = new Feature();
            feature.ObjIds.Add(long.Parse(args[1]));
            foreach (Mesh mesh in reader.ReadOptimizedMeshes(feature, true))
            {
                Console.WriteLine("mesh " + mesh.Key + " (" + mesh.Name + "): " + mesh.Positions.Count + " positions, " + mesh.Indices.Count + " indices");
            }
            AcisGeometry geometry = new AcisGeometry(null, null, null, args[2], null, 0, null);
            Console.WriteLine("SAT of " + args[2] + ":");
            Console.WriteLine(geometry.PullDataFromSourceRecord(reader));
        }
    }    // End of Main

    #endregion Methods 
}
