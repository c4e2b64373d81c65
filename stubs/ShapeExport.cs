// Stand-in for the native ShapeExport model library (namespace alx.ShapeExport and the NativeMethods that reach it),
// which can't be had here. It is compiled into the library. Its model loads a plain XML stand-in of an IMX file:
//   <imx version="3.2" fingerprintId="7c1e-44">
//     <mesh objId="7" key="deck-1" name="Deck" positions="x y z x y z ..." indices="0 1 2 ..."/>
//     <acis dataGuid="d-1" index="0">SAT text</acis>
//   </imx>
// into unmanaged records laid out like the native ones (a Road, a Road.KeySection and a LinearDecoration begin with
// their Feature), and DestroyModel frees all that the model allocated.
using System;
using System.Runtime.InteropServices;

namespace alx.ShapeExport
{
    #region Classes 

    public unsafe struct WideString
    {
        public char* Chars;
    }
    public unsafe struct NarrowString
    {
        public sbyte* Chars;
    }
    public unsafe struct Feature
    {
        public WideString Id;

        public WideString Guid;

        public long* ObjIds;

        public int ObjIdCount;
    }
    public struct LinearDecoration
    {
        public Feature Base;
    }
    public unsafe struct Road
    {
        public struct KeySection
        {
            public Feature Base;

            public double Station;
        }

        public Feature Base;

        public WideString AlignmentGuid;

        public WideString AlignmentName;

        public NarrowString Alignment3dJson;

        public bool HasStructures;

        public double StructureRangeStartStation;

        public double StructureRangeEndStation;

        public double StructureRangeStartDistance;

        public double StructureRangeEndDistance;

        public double StartDistanceAlongAlignment;

        public double EndDistanceAlongAlignment;

        public KeySection* KeySections;

        public int KeySectionCount;
    }
    public unsafe struct Mesh
    {
        public long ObjId;

        public WideString Key;

        public WideString Name;

        public double* Positions;

        public int PositionCount;

        public int* Indices;

        public int IndexCount;
    }
    public struct AcisRecord
    {
        public WideString DataGuid;

        public int Index;

        public NarrowString Data;
    }
    public unsafe struct Model
    {
        public WideString ImxVersion;

        public WideString FingerprintId;

        public Mesh* Meshes;

        public int MeshCount;

        public AcisRecord* AcisRecords;

        public int AcisRecordCount;
    }

    #endregion Classes 
}

namespace IWBridge.ShapeImport
{
    #region Classes 

    internal static unsafe class NativeMethods
    {
        #region Methods 

        public static char* WideCStr(alx.ShapeExport.WideString* text)
        {
            return text->Chars;
        }    // End of WideCStr

        public static sbyte* CStr(alx.ShapeExport.NarrowString* text)
        {
            return text->Chars;
        }    // End of CStr

        public static alx.ShapeExport.WideString* FeatureId(alx.ShapeExport.Feature* feature)
        {
            return &feature->Id;
        }    // End of FeatureId

        public static alx.ShapeExport.WideString* FeatureGuid(alx.ShapeExport.Feature* feature)
        {
            return &feature->Guid;
        }    // End of FeatureGuid

        public static int FeatureObjIdCount(alx.ShapeExport.Feature* feature)
        {
            return feature->ObjIdCount;
        }    // End of FeatureObjIdCount

        public static long FeatureObjId(alx.ShapeExport.Feature* feature, int index)
        {
            return feature->ObjIds[index];
        }    // End of FeatureObjId

        public static alx.ShapeExport.WideString* RoadAlignmentGuid(alx.ShapeExport.Road* road)
        {
            return &road->AlignmentGuid;
        }    // End of RoadAlignmentGuid

        public static alx.ShapeExport.WideString* RoadAlignmentName(alx.ShapeExport.Road* road)
        {
            return &road->AlignmentName;
        }    // End of RoadAlignmentName

        public static alx.ShapeExport.NarrowString* RoadAlignment3dJson(alx.ShapeExport.Road* road)
        {
            return &road->Alignment3dJson;
        }    // End of RoadAlignment3dJson

        public static bool RoadHasStructures(alx.ShapeExport.Road* road)
        {
            return road->HasStructures;
        }    // End of RoadHasStructures

        public static double RoadStructureRangeStartStation(alx.ShapeExport.Road* road)
        {
            return road->StructureRangeStartStation;
        }    // End of RoadStructureRangeStartStation

        public static double RoadStructureRangeEndStation(alx.ShapeExport.Road* road)
        {
            return road->StructureRangeEndStation;
        }    // End of RoadStructureRangeEndStation

        public static double RoadStructureRangeStartDistance(alx.ShapeExport.Road* road)
        {
            return road->StructureRangeStartDistance;
        }    // End of RoadStructureRangeStartDistance

        public static double RoadStructureRangeEndDistance(alx.ShapeExport.Road* road)
        {
            return road->StructureRangeEndDistance;
        }    // End of RoadStructureRangeEndDistance

        public static double RoadStartDistanceAlongAlignment(alx.ShapeExport.Road* road)
        {
            return road->StartDistanceAlongAlignment;
        }    // End of RoadStartDistanceAlongAlignment

        public static double RoadEndDistanceAlongAlignment(alx.ShapeExport.Road* road)
        {
            return road->EndDistanceAlongAlignment;
        }    // End of RoadEndDistanceAlongAlignment

        public static int RoadKeySectionCount(alx.ShapeExport.Road* road)
        {
            return road->KeySectionCount;
        }    // End of RoadKeySectionCount

        public static alx.ShapeExport.Road.KeySection* RoadKeySection(alx.ShapeExport.Road* road, int index)
        {
            return road->KeySections + index;
        }    // End of RoadKeySection

        public static double KeySectionStation(alx.ShapeExport.Road.KeySection* section)
        {
            return section->Station;
        }    // End of KeySectionStation

        public static alx.ShapeExport.Model* NewModel()
        {
            return (alx.ShapeExport.Model*)NativeMemory.AllocZeroed((nuint)sizeof(alx.ShapeExport.Model));
        }    // End of NewModel

        public static bool LoadModel(alx.ShapeExport.Model* model, String fileName)
        {
            System.Xml.Linq.XElement imx;
            try
            {
                imx = System.Xml.Linq.XDocument.Load(fileName).Root;
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }
            if (imx.Name != "imx")
            {
                return false;
            }
            model->ImxVersion = NewWideString((String)imx.Attribute("version"));
            model->FingerprintId = NewWideString((String)imx.Attribute("fingerprintId"));
            System.Collections.Generic.List<System.Xml.Linq.XElement> meshes = new System.Collections.Generic.List<System.Xml.Linq.XElement>(imx.Elements("mesh"));
            model->Meshes = (alx.ShapeExport.Mesh*)NativeMemory.AllocZeroed((nuint)meshes.Count, (nuint)sizeof(alx.ShapeExport.Mesh));
            model->MeshCount = meshes.Count;
            for (int i = 0; i < meshes.Count; i = i + 1)
            {
                alx.ShapeExport.Mesh* mesh = model->Meshes + i;
                mesh->ObjId = (long)meshes[i].Attribute("objId");
                mesh->Key = NewWideString((String)meshes[i].Attribute("key"));
                mesh->Name = NewWideString((String)meshes[i].Attribute("name"));
                mesh->Positions = NewArray<double>((String)meshes[i].Attribute("positions"), out mesh->PositionCount);
                mesh->PositionCount = mesh->PositionCount / 3;
                mesh->Indices = NewArray<int>((String)meshes[i].Attribute("indices"), out mesh->IndexCount);
            }
            System.Collections.Generic.List<System.Xml.Linq.XElement> records = new System.Collections.Generic.List<System.Xml.Linq.XElement>(imx.Elements("acis"));
            model->AcisRecords = (alx.ShapeExport.AcisRecord*)NativeMemory.AllocZeroed((nuint)records.Count, (nuint)sizeof(alx.ShapeExport.AcisRecord));
            model->AcisRecordCount = records.Count;
            for (int i = 0; i < records.Count; i = i + 1)
            {
                model->AcisRecords[i].DataGuid = NewWideString((String)records[i].Attribute("dataGuid"));
                model->AcisRecords[i].Index = (int)records[i].Attribute("index");
                byte[] data = System.Text.Encoding.UTF8.GetBytes(records[i].Value);
                model->AcisRecords[i].Data.Chars = (sbyte*)NativeMemory.AllocZeroed((nuint)data.Length + 1);
                data.CopyTo(new Span<byte>(model->AcisRecords[i].Data.Chars, data.Length));
            }
            return true;
        }    // End of LoadModel

        public static alx.ShapeExport.WideString* ModelImxVersion(alx.ShapeExport.Model* model)
        {
            return &model->ImxVersion;
        }    // End of ModelImxVersion

        public static alx.ShapeExport.WideString* ModelFingerprintId(alx.ShapeExport.Model* model)
        {
            return &model->FingerprintId;
        }    // End of ModelFingerprintId

        public static int ModelMeshCount(alx.ShapeExport.Model* model)
        {
            return model->MeshCount;
        }    // End of ModelMeshCount

        public static alx.ShapeExport.Mesh* ModelMesh(alx.ShapeExport.Model* model, int index)
        {
            return model->Meshes + index;
        }    // End of ModelMesh

        public static long MeshObjId(alx.ShapeExport.Mesh* mesh)
        {
            return mesh->ObjId;
        }    // End of MeshObjId

        public static alx.ShapeExport.WideString* MeshKey(alx.ShapeExport.Mesh* mesh)
        {
            return &mesh->Key;
        }    // End of MeshKey

        public static alx.ShapeExport.WideString* MeshName(alx.ShapeExport.Mesh* mesh)
        {
            return &mesh->Name;
        }    // End of MeshName

        public static int MeshPositionCount(alx.ShapeExport.Mesh* mesh)
        {
            return mesh->PositionCount;
        }    // End of MeshPositionCount

        public static double* MeshPositions(alx.ShapeExport.Mesh* mesh)
        {
            return mesh->Positions;
        }    // End of MeshPositions

        public static int MeshIndexCount(alx.ShapeExport.Mesh* mesh)
        {
            return mesh->IndexCount;
        }    // End of MeshIndexCount

        public static int* MeshIndices(alx.ShapeExport.Mesh* mesh)
        {
            return mesh->Indices;
        }    // End of MeshIndices

        public static alx.ShapeExport.NarrowString* ModelAcisData(alx.ShapeExport.Model* model, String dataGuid, int index)
        {
            for (int i = 0; i < model->AcisRecordCount; i = i + 1)
            {
                alx.ShapeExport.AcisRecord* record = model->AcisRecords + i;
                if (record->Index == index && new System.String(record->DataGuid.Chars) == dataGuid)
                {
                    return &record->Data;
                }
            }
            return null;
        }    // End of ModelAcisData

        public static void DestroyModel(alx.ShapeExport.Model* model)
        {
            NativeMemory.Free(model->ImxVersion.Chars);
            NativeMemory.Free(model->FingerprintId.Chars);
            for (int i = 0; i < model->MeshCount; i = i + 1)
            {
                NativeMemory.Free(model->Meshes[i].Key.Chars);
                NativeMemory.Free(model->Meshes[i].Name.Chars);
                NativeMemory.Free(model->Meshes[i].Positions);
                NativeMemory.Free(model->Meshes[i].Indices);
            }
            NativeMemory.Free(model->Meshes);
            for (int i = 0; i < model->AcisRecordCount; i = i + 1)
            {
                NativeMemory.Free(model->AcisRecords[i].DataGuid.Chars);
                NativeMemory.Free(model->AcisRecords[i].Data.Chars);
            }
            NativeMemory.Free(model->AcisRecords);
        }    // End of DestroyModel

        public static void Delete(void* pointer, ulong size)
        {
            NativeMemory.Free(pointer);
        }    // End of Delete

        private static alx.ShapeExport.WideString NewWideString(String text)
        {
            alx.ShapeExport.WideString result;
            result.Chars = (char*)NativeMemory.AllocZeroed((nuint)text.Length + 1, sizeof(char));
            text.CopyTo(new Span<char>(result.Chars, text.Length));
            return result;
        }    // End of NewWideString

        private static T* NewArray<T>(String text, out int count) where T : unmanaged, System.IParsable<T>
        {
            String[] words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            T* array = (T*)NativeMemory.Alloc((nuint)words.Length, (nuint)sizeof(T));
            for (int i = 0; i < words.Length; i = i + 1)
            {
                array[i] = T.Parse(words[i], System.Globalization.CultureInfo.InvariantCulture);
            }
            count = words.Length;
            return array;
        }    // End of NewArray

        #endregion Methods 
    }

    #endregion Classes 
}
