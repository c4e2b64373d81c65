/*
 * Reads meshes and ACIS SAT text from an IMX model whose native handle is opened lazily on first
 * use. Both public readers call InitModel first and return an empty result if the model cannot be
 * opened. Mesh reading copies native positions and indices into managed Mesh objects, optionally
 * merging equal positions and remapping indices to match.
 */
using System;
using System.IO;



namespace IWBridge.ShapeImport
{
    #region Classes 

    public unsafe partial class IMXReader
    {
        #region Methods 

        /// <summary>
        /// Creates and loads the native model only when none is held and the file exists, so later
        /// calls reuse the first handle; a failed load goes through DeleteModel, and the result
        /// says whether a handle is held afterwards.
        /// </summary>
        private bool InitModel()
        {
            if (mImxModel == null && File.Exists(mFileName))
            {
                mImxModel = NativeMethods.NewModel();
                if (!NativeMethods.LoadModel(mImxModel, mFileName))
                {
                    DeleteModel();
                }
            }
            bool loaded = mImxModel != null;
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
            return loaded;
        }    // End of InitModel

        /// <summary>
        /// Keeps only native meshes whose object id is in objIds, so an empty list returns no
        /// meshes.
        /// </summary>
        public System.Collections.Generic.List<Mesh> ReadOptimizedMeshes(System.Collections.Generic.List<long> objIds, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool mergeVertices)
        {
            System.Collections.Generic.List<Mesh> meshes = new System.Collections.Generic.List<Mesh>();
            if (!InitModel())
            {
                return meshes;
            }
            int meshCount = NativeMethods.ModelMeshCount(mImxModel);
            for (int i = 0; i < meshCount; i = i + 1)
            {
                alx.ShapeExport.Mesh* unmanagedMesh = NativeMethods.ModelMesh(mImxModel, i);
                if (!objIds.Contains(NativeMethods.MeshObjId(unmanagedMesh)))
                {
                    continue;
                }
                Mesh mesh = new Mesh(new System.String(NativeMethods.WideCStr(NativeMethods.MeshKey(unmanagedMesh))), new System.String(NativeMethods.WideCStr(NativeMethods.MeshName(unmanagedMesh))));
                double* positions = NativeMethods.MeshPositions(unmanagedMesh);
                // newIndex maps each native position number to its index in mesh.Positions, so the
                // native index buffer can be rewritten after merging.
                int[] newIndex = new int[NativeMethods.MeshPositionCount(unmanagedMesh)];
                System.Collections.Generic.Dictionary<(double, double, double), int> merged = new System.Collections.Generic.Dictionary<(double, double, double), int>();
                for (int p = 0; p < newIndex.Length; p = p + 1)
                {
                    (double, double, double) coordinates = (positions[3 * p], positions[3 * p + 1], positions[3 * p + 2]);
                    // Only exactly equal coordinates merge. Example: positions A, B, A give
                    // Positions [A, B] and newIndex [0, 1, 0]; without merging, every position is
                    // appended and newIndex[p] equals p.
                    if (mergeVertices && merged.TryGetValue(coordinates, out newIndex[p]))
                    {
                        continue;
                    }
                    newIndex[p] = mesh.Positions.Count;
                    merged[coordinates] = newIndex[p];
                    mesh.Positions.Add(new Position(coordinates.Item1, coordinates.Item2, coordinates.Item3));
                }
                int* indices = NativeMethods.MeshIndices(unmanagedMesh);
                int indexCount = NativeMethods.MeshIndexCount(unmanagedMesh);
                for (int k = 0; k < indexCount; k = k + 1)
                {
                    // Every native index must be below the native position count, since it indexes
                    // newIndex; in the example above, native indices 2, 1, 0 become 0, 1, 0.
                    mesh.Indices.Add(newIndex[indices[k]]);
                }
                meshes.Add(mesh);
            }
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
            return meshes;
        }    // End of ReadOptimizedMeshes

        public String PullAcisDataFromSourceRecord(AcisGeometry acisGeometry)
        {
            if (!InitModel())
            {
                return "";
            }
            // A null result gives an empty string, the same as an unopened model.
            alx.ShapeExport.NarrowString* data = NativeMethods.ModelAcisData(mImxModel, acisGeometry.DataGuid, acisGeometry.Index);
            String sat = data == null ? "" : new System.String(NativeMethods.CStr(data));
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
            return sat;
        }    // End of PullAcisDataFromSourceRecord

        #endregion Methods 
    }

    #endregion Classes 

}
