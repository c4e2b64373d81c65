/*
 * Holds the managed data model that shape import fills in: mutable 2D, 3D and 4D points, a
 * four-row matrix that maps points through homogeneous coordinates, and bounding boxes that widen
 * as points are added. Boxes are computed lazily and cached at each level of nesting: Profile →
 * ExtrudedSection in 3D, and Loop → CrossSection → CrossSections in 2D. Each level fills its box
 * from the level below the first time it is read. Feature and its subclasses (Structure, Road,
 * KeySection, LinearDecoration) carry identifiers, parameter dictionaries and geometry lists. They
 * are built either empty, for callers to fill, or from native pointers through NativeMethods.
 * IMXReader owns a native model pointer, answers queries only after InitModel succeeds, and frees
 * the model in Dispose.
 */
using System;
using System.IO;



namespace IWBridge.ShapeImport
{
    #region Classes 

    /// <summary>
    /// Plain mutable 3D point with no validation. Instances are shared by reference, so setting X,
    /// Y or Z on a point held in a Profile or Mesh list changes it for every holder. A bounding box
    /// already cached from that point is not updated.
    /// </summary>
    public class Position
    {
        #region Fields 

        private double m_x;

        private double m_y;

        private double m_z;

        #endregion Fields 

        #region Constructors 

        public Position(double x, double y, double z)
        {
            m_x = x;
            m_y = y;
            m_z = z;
        }

        #endregion Constructors 

        #region Properties 

        /// <summary>
        /// Setters write straight to the field. Matrix.Transform and BBox3d.Add always build new
        /// Position objects instead of mutating the ones passed in.
        /// </summary>
        public double X
        {
            get
            {
                return m_x;
            }
            set
            {
                m_x = value;
            }
        }

        public double Y
        {
            get
            {
                return m_y;
            }
            set
            {
                m_y = value;
            }
        }

        public double Z
        {
            get
            {
                return m_z;
            }
            set
            {
                m_z = value;
            }
        }

        #endregion Properties 
    }
    /// <summary>
    /// Two-coordinate counterpart of Position, used by Loop and BBox2d. It is mutable and shared by
    /// reference in the same way.
    /// </summary>
    public class Position2d
    {
        #region Fields 

        private double m_x;

        private double m_y;

        #endregion Fields 

        #region Constructors 

        public Position2d(double x, double y)
        {
            m_x = x;
            m_y = y;
        }

        #endregion Constructors 

        #region Properties 

        public double X
        {
            get
            {
                return m_x;
            }
            set
            {
                m_x = value;
            }
        }

        public double Y
        {
            get
            {
                return m_y;
            }
            set
            {
                m_y = value;
            }
        }

        #endregion Properties 
    }
    /// <summary>
    /// Four-component vector that serves both as a homogeneous point (W = 1 in Matrix.Transform)
    /// and as one row of a Matrix.
    /// </summary>
    public class Position4d
    {
        #region Fields 

        private double m_x;

        private double m_y;

        private double m_z;

        private double m_w;

        #endregion Fields 

        #region Constructors 

        public Position4d(double x, double y, double z, double w)
        {
            m_x = x;
            m_y = y;
            m_z = z;
            m_w = w;
        }

        #endregion Constructors 

        #region Properties 

        public double X
        {
            get
            {
                return m_x;
            }
            set
            {
                m_x = value;
            }
        }

        public double Y
        {
            get
            {
                return m_y;
            }
            set
            {
                m_y = value;
            }
        }

        public double Z
        {
            get
            {
                return m_z;
            }
            set
            {
                m_z = value;
            }
        }

        public double W
        {
            get
            {
                return m_w;
            }
            set
            {
                m_w = value;
            }
        }

        #endregion Properties 

        #region Methods 

        /// <summary>
        /// Multiplies component by component (a Hadamard product), not as a matrix product.
        /// (1,2,3,4) and (5,6,7,8) give (5,12,21,32). Neither operand is changed, and a null other
        /// throws NullReferenceException when its fields are read.
        /// </summary>
        public Position4d Mult(Position4d other)
        {
            Position4d product = new Position4d(m_x * other.m_x, m_y * other.m_y, m_z * other.m_z, m_w * other.m_w);
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
            return product;
        }    // End of Mult

        /// <summary>
        /// Gets the dot product by summing the parts of Mult. For (1,2,3,4)·(5,6,7,8) the product
        /// is (5,12,21,32) and the sum is 70. Matrix.Transform calls this once per row.
        /// </summary>
        public double DotProduct(Position4d other)
        {
            Position4d product = Mult(other);
            // The sum is taken in the order x, y, z, w. With mixed magnitudes, the floating-point
            // rounding follows this order.
            double sum = product.m_x + product.m_y + product.m_z + product.m_w;
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
            return sum;
        }    // End of DotProduct

        #endregion Methods 
    }

    #endregion Classes 

}

namespace IWBridge.ShapeImport
{
    #region Classes 

    /// <summary>
    /// Row-major 4×4 transform stored as a list of Position4d rows. Transform reads rows 0 to 3
    /// only, so the list needs at least four rows, and any extra rows are ignored. A shorter list
    /// makes Transform throw ArgumentOutOfRangeException from the List indexer.
    /// </summary>
    public class Matrix
    {
        #region Fields 

        private System.Collections.Generic.List<Position4d> m_matrix;

        #endregion Fields 

        #region Constructors 

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so rows later added, removed or
        /// changed through that list also change what Transform computes.
        /// </summary>
        public Matrix(System.Collections.Generic.List<Position4d> rows)
        {
            m_matrix = rows;
        }    // End of constructor

        #endregion Constructors 

        #region Methods 

        /// <summary>
        /// Maps a 3D point through the matrix. Take rows (1,0,0,10), (0,1,0,20), (0,0,1,30) and
        /// (0,0,0,1), and the point (1,2,3). The point becomes (1,2,3,1). The row dot products are
        /// 11, 22, 33 and 1, and dividing by W = 1 gives (11,22,33). The input point is not
        /// modified.
        /// </summary>
        public Position Transform(Position pt)
        {
            // Setting W to 1 makes the fourth column of each row add in unscaled, which is how the
            // matrix carries a translation.
            Position4d homogeneous = new Position4d(pt.X, pt.Y, pt.Z, 1);
            Position4d transformed = new Position4d(m_matrix[0].DotProduct(homogeneous), m_matrix[1].DotProduct(homogeneous), m_matrix[2].DotProduct(homogeneous), m_matrix[3].DotProduct(homogeneous));
            // Divides by W through multiplying by its reciprocal. With a last row of (0,0,0,1), W
            // stays 1 and the result equals the first three components. If W is zero, double
            // arithmetic yields infinities or NaN instead of throwing.
            Position result = new Position(transformed.X * (1 / transformed.W), transformed.Y * (1 / transformed.W), transformed.Z * (1 / transformed.W));
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
            return result;
        }    // End of Transform

        /// <summary>
        /// Returns the stored row object itself, so changing its X, Y, Z or W changes this matrix.
        /// An index outside the list throws ArgumentOutOfRangeException.
        /// </summary>
        public Position4d Vector(int index)
        {
            Position4d row = m_matrix[index];
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
            return row;
        }    // End of Vector

        #endregion Methods 
    }
    /// <summary>
    /// Read-only record, after construction, of one geometry entry: its guid, parent class and
    /// guid, data guid, index, category and transform. Its own data is fetched through an
    /// IMXReader.
    /// </summary>
    public class AcisGeometry
    {
        #region Fields 

        private Matrix m_transform;

        private String m_parentClass;

        private String m_parentGuid;

        private String m_guid;

        private String m_dataGuid;

        /// <summary>
        /// The -1 initializer is always overwritten, because the only constructor assigns index.
        /// </summary>
        private int m_index = -1;

        private String m_category;

        #endregion Fields 

        #region Constructors 

        /// <summary>
        /// The parameter order (guid, parentClass, parentGuid, dataGuid, …) differs from the field
        /// order. Because the first four are all strings, swapping them compiles silently, so match
        /// callers by name.
        /// </summary>
        public AcisGeometry(String guid, String parentClass, String parentGuid, String dataGuid, Matrix transform, int index, String category)
        {
            m_parentClass = parentClass;
            m_parentGuid = parentGuid;
            m_guid = guid;
            m_dataGuid = dataGuid;
            m_transform = transform;
            m_index = index;
            m_category = category;
        }    // End of constructor


        #endregion Constructors 

        #region Properties 

        public String ParentClass
        {
            get
            {
                return m_parentClass;
            }
        }

        public String ParentGuid
        {
            get
            {
                return m_parentGuid;
            }
        }

        public String Guid
        {
            get
            {
                return m_guid;
            }
        }

        public String DataGuid
        {
            get
            {
                return m_dataGuid;
            }
        }

        public int Index
        {
            get
            {
                return m_index;
            }
        }

        public Matrix Transform
        {
            get
            {
                return m_transform;
            }
        }

        public String Category
        {
            get
            {
                return m_category;
            }
        }

        #endregion Properties 

        #region Methods 

        /// <summary>
        /// Passes this object to the reader's PullAcisDataFromSourceRecord and returns the reader's
        /// string unchanged. What is read depends on that method; a null reader throws
        /// NullReferenceException.
        /// </summary>
        public String PullDataFromSourceRecord(IMXReader imxReader)
        {
            return imxReader.PullAcisDataFromSourceRecord(this);
        }    // End of PullDataFromSourceRecord

        #endregion Methods 
    }

    #endregion Classes 

}

namespace IWBridge.ShapeImport
{
    #region Classes 

    /// <summary>
    /// Plane at one end of a piece of geometry, given by an origin point, a normal, a skew value
    /// and a start/end flag. Origin and Normal start null and must be set by the caller before use.
    /// </summary>
    public class EndPlane
    {
        #region Fields 

        private Position m_origin;

        private Position m_normal;

        private double m_skew;

        private bool m_isStart;

        #endregion Fields 

        #region Constructors 

        /// <summary>
        /// The defaults are skew 0 and IsStart true. A newly built plane therefore counts as the
        /// start end until the caller changes it.
        /// </summary>
        public EndPlane()
        {
            m_skew = 0;
            m_isStart = true;
        }


        #endregion Constructors 

        #region Properties 

        /// <summary>
        /// The MarshalAs(U1) attributes make the bool cross a native boundary as a single byte.
        /// Plain managed callers see an ordinary bool.
        /// </summary>
        public bool IsStart
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return m_isStart;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                m_isStart = value;
            }
        }

        public Position Origin
        {
            get
            {
                return m_origin;
            }
            set
            {
                m_origin = value;
            }
        }

        public Position Normal
        {
            get
            {
                return m_normal;
            }
            set
            {
                m_normal = value;
            }
        }

        public double Skew
        {
            get
            {
                return m_skew;
            }
            set
            {
                m_skew = value;
            }
        }

        #endregion Properties 
    }
    /// <summary>
    /// Axis-aligned 3D box that only grows. Min and Max start inverted, and IsValid stays false
    /// until the first Add.
    /// </summary>
    public class BBox3d
    {
        #region Fields 

        private Position m_min;

        private Position m_max;

        private bool m_isValid;

        #endregion Fields 

        #region Constructors 

        /// <summary>
        /// Min begins at +Double.MaxValue and Max at Double.MinValue (the most negative finite
        /// double). This makes the first Add(Position) set both corners exactly to that point.
        /// </summary>
        public BBox3d()
        {
            m_isValid = false;
            m_min = new Position(System.Double.MaxValue, System.Double.MaxValue, System.Double.MaxValue);
            m_max = new Position(System.Double.MinValue, System.Double.MinValue, System.Double.MinValue);
        }

        #endregion Constructors 

        #region Properties 

        public Position Min
        {
            get
            {
                return m_min;
            }
        }
        public Position Max
        {
            get
            {
                return m_max;
            }
        }
        public bool IsValid
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return m_isValid;
            }
        }

        #endregion Properties 

        #region Methods 

        /// <summary>
        /// Merges another box by adding its two corners as points. The result is the same as adding
        /// every point that box ever saw.
        /// </summary>
        public void Add(BBox3d bbox)
        {
            // An invalid box still holds its inverted sentinel corners. Adding those corners would
            // stretch this box to ±Double.MaxValue, so such a box is skipped and this box keeps
            // its current state and validity.
            if (bbox . m_isValid)
            {
                Add(bbox . m_min);
                Add(bbox . m_max);
            }
            // Else ignore invalid bounding box
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
        }    // End of Add

        /// <summary>
        /// Widens the box axis by axis. Starting empty, adding (1,5,2) gives min = max = (1,5,2).
        /// Then adding (3,0,4) gives min (1,0,2) and max (3,5,4).
        /// </summary>
        public void Add(Position posn)
        {
            // Both corners are replaced with new Position objects, not mutated. A Min or Max
            // reference a caller got earlier keeps the old values.
            m_min = new Position(System.Math.Min(m_min.X, posn.X), System.Math.Min(m_min.Y, posn.Y), System.Math.Min(m_min.Z, posn.Z));
            m_max = new Position(System.Math.Max(m_max.X, posn.X), System.Math.Max(m_max.Y, posn.Y), System.Math.Max(m_max.Z, posn.Z));
            // Once any point is added, the box is valid for good. Nothing here resets or shrinks
            // it.
            m_isValid = true;
        }    // End of Add

        #endregion Methods 
    }
    /// <summary>
    /// 2D form of BBox3d, with the same inverted sentinels, the same skip for invalid boxes and the
    /// same grow-only Add.
    /// </summary>
    public class BBox2d
    {
        #region Fields 

        private Position2d m_min;

        private Position2d m_max;

        private bool m_isValid;

        #endregion Fields 

        #region Constructors 

        public BBox2d()
        {
            m_isValid = false;
            m_min = new Position2d(System.Double.MaxValue, System.Double.MaxValue);
            m_max = new Position2d(System.Double.MinValue, System.Double.MinValue);
        }

        #endregion Constructors 

        #region Properties 

        public Position2d Min
        {
            get
            {
                return m_min;
            }
        }
        public Position2d Max
        {
            get
            {
                return m_max;
            }
        }
        public bool IsValid
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return m_isValid;
            }
        }

        #endregion Properties 

        #region Methods 

        /// <summary>
        /// Adds the other box's corners only when that box is valid, so an empty box's sentinels
        /// never get in. Example: merging an empty box leaves this box unchanged.
        /// </summary>
        public void Add(BBox2d bbox)
        {
            if (bbox . m_isValid)
            {
                Add(bbox . m_min);
                Add(bbox . m_max);
            }
            // Else ignore invalid bounding box
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
        }    // End of Add

        /// <summary>
        /// Widens per axis and replaces both corners. Starting empty, adding (2,7) then (-1,9)
        /// gives min (-1,7) and max (2,9).
        /// </summary>
        public void Add(Position2d posn)
        {
            m_min = new Position2d(System.Math.Min(m_min.X, posn.X), System.Math.Min(m_min.Y, posn.Y));
            m_max = new Position2d(System.Math.Max(m_max.X, posn.X), System.Math.Max(m_max.Y, posn.Y));
            m_isValid = true;
        }    // End of Add

        #endregion Methods 
    }

    #endregion Classes 

}

namespace IWBridge.ShapeImport
{
    #region Classes 

    /// <summary>
    /// Ordered list of 3D points with a bounding box computed from them on first request.
    /// </summary>
    public class Profile
    {
        #region Fields 

        private System.Collections.Generic.List<Position> m_positions;

        private BBox3d m_bbox;

        #endregion Fields 

        #region Constructors 

        public Profile()
        {
            m_positions = new System.Collections.Generic.List<Position>();
            m_bbox = new BBox3d();
        }    // End of constructor


        #endregion Constructors 

        #region Properties 

        /// <summary>
        /// The box is computed lazily. The first read while it is invalid adds every position, and
        /// later reads return the cached box.
        /// </summary>
        public BBox3d BBox
        {
            get
            {
                // After the box becomes valid, it is not recomputed. Positions added, removed or
                // moved after the first read are not reflected. With no positions the box stays
                // invalid, so each read loops again over zero points.
                if (!m_bbox . IsValid)
                {
                    for (int i = 0; i < m_positions . Count; i = i + 1)
                    {
                        m_bbox . Add(m_positions[i]);
                    }
                }
                System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
                // Returns the internal box object. A caller calling Add on it changes this
                // profile's cached bounds.
                return m_bbox;
            }
        }

        /// <summary>
        /// Exposes the live list. Callers fill the profile by adding to it, and they should do so
        /// before reading BBox.
        /// </summary>
        public System.Collections.Generic.List<Position> Positions
        {
            get
            {
                return m_positions;
            }
        }

        #endregion Properties 
    }
    /// <summary>
    /// Group of profiles flagged as exterior or not, with a bounding box combined from its
    /// profiles' boxes.
    /// </summary>
    public class ExtrudedSection
    {
        #region Fields 

        private bool m_exterior;

        private System.Collections.Generic.List<Profile> m_profiles;

        private BBox3d m_bbox;

        #endregion Fields 

        #region Constructors 

        public ExtrudedSection([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool exterior)
        {
            m_exterior = exterior;
            m_profiles = new System.Collections.Generic.List<Profile>();
            m_bbox = new BBox3d();
        }    // End of constructor


        #endregion Constructors 

        #region Properties 

        public bool Exterior
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return m_exterior;
            }
        }

        /// <summary>
        /// The first read while invalid merges each profile's BBox. That also triggers and caches
        /// the lazy box of every profile.
        /// </summary>
        public BBox3d BBox
        {
            get
            {
                // Profiles with no positions give invalid boxes, which BBox3d.Add skips. If every
                // profile is empty, this box stays invalid and is recomputed on every read. Once
                // valid, the box ignores profiles added later.
                if (!m_bbox . IsValid)
                {
                    for (int i = 0; i < m_profiles . Count; i = i + 1)
                    {
                        m_bbox . Add(m_profiles[i] . BBox);
                    }
                }
                System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
                return m_bbox;
            }
        }

        public System.Collections.Generic.List<Profile> Profiles
        {
            get
            {
                return m_profiles;
            }
        }

        #endregion Properties 
    }

    #endregion Classes 

}

namespace IWBridge.ShapeImport
{
    #region Classes 

    /// <summary>
    /// Named collection of extruded sections. The name starts null, and the section list starts
    /// empty, ready for callers to append to.
    /// </summary>
    public class Extrusion
    {
        #region Fields 

        private string m_assemblyPartName;

        private System.Collections.Generic.List<ExtrudedSection> m_sections;

        #endregion Fields 

        #region Constructors 

        public Extrusion()
        {
            m_sections = new System.Collections.Generic.List<ExtrudedSection>();
        }    // End of constructor

        #endregion Constructors 

        #region Properties 

        public string AssemblyPartName
        {
            get
            {
                return m_assemblyPartName;
            }
            set
            {
                m_assemblyPartName = value;
            }
        }

        public System.Collections.Generic.List<ExtrudedSection> Sections
        {
            get
            {
                return m_sections;
            }
        }

        #endregion Properties 
    }
    /// <summary>
    /// Mesh data made of a position list and a separate integer index list, identified by key and
    /// name. Both lists start empty and are filled by the caller.
    /// </summary>
    public class Mesh
    {
        #region Fields 

        private System.Collections.Generic.List<Position> m_positions;

        private System.Collections.Generic.List<int> m_indices;

        /// <summary>
        /// Stays null until the setter is called. Code that reads Transform from a freshly built
        /// mesh must allow for null.
        /// </summary>
        private Matrix m_transform;

        private String m_key;

        private String m_name;

        #endregion Fields 

        #region Constructors 

        public Mesh(String key, String name)
        {
            m_positions = new System.Collections.Generic.List<Position>();
            m_indices = new System.Collections.Generic.List<int>();
            m_key = key;
            m_name = name;
        }

        #endregion Constructors 

        #region Properties 

        public System.Collections.Generic.List<Position> Positions
        {
            get
            {
                return m_positions;
            }
        }

        public System.Collections.Generic.List<int> Indices
        {
            get
            {
                return m_indices;
            }
        }
        public String Key
        {
            get
            {
                return m_key;
            }
        }
        public String Name
        {
            get
            {
                return m_name;
            }
        }
        public Matrix Transform
        {
            get
            {
                return m_transform;
            }
            set
            {
                m_transform = value;
            }
        }

        #endregion Properties 
    }
    /// <summary>
    /// Read-only record of a path, a type string, a data string and a transform, all fixed at
    /// construction.
    /// </summary>
    public class ParametricReference
    {
        #region Fields 

        private String m_path;

        private String m_parametricType;

        private String m_data;

        private Matrix m_transform;

        #endregion Fields 

        #region Constructors 

        public ParametricReference(String path, String parametricType, String data, Matrix transform)
        {
            m_path = path;
            m_parametricType = parametricType;
            m_data = data;
            m_transform = transform;
        }

        #endregion Constructors 

        #region Properties 

        public String Path
        {
            get
            {
                return m_path;
            }
        }
        public String ParametricType
        {
            get
            {
                return m_parametricType;
            }
        }
        public String Data
        {
            get
            {
                return m_data;
            }
        }
        public Matrix Transform
        {
            get
            {
                return m_transform;
            }
        }

        #endregion Properties 
    }
    /// <summary>
    /// Has a single member, Length, which is also the default for PropertyNaming.Type.
    /// </summary>
    public enum IWParameterType
    {
        Length
    }
    /// <summary>
    /// Describes how one parameter is presented: name, label, tooltip, category, read-only, hidden
    /// and station flags, type and priority. All string fields start null.
    /// </summary>
    public class PropertyNaming
    {
        #region Fields 

        private String m_name;

        private String m_label;

        private String m_tooltip;

        private String m_categoryName;

        private String m_categoryLabel;

        private bool m_readOnly;

        private bool m_hidden;

        private bool m_isStation;

        private IWParameterType m_type;

        private long m_priority;

        #endregion Fields 

        #region Constructors 

        /// <summary>
        /// All three flags start false and Type starts as Length.
        /// </summary>
        public PropertyNaming()
        {
            m_readOnly = false;
            m_hidden = false;
            m_isStation = false;
            m_type = IWParameterType.Length;
            // Priority starts at -1 and stays there until a caller sets it.
            m_priority = -1;
        }    // End of constructor

        #endregion Constructors 

        #region Properties 

        public String Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        public String Label
        {
            get
            {
                return m_label;
            }
            set
            {
                m_label = value;
            }
        }

        public String Tooltip
        {
            get
            {
                return m_tooltip;
            }
            set
            {
                m_tooltip = value;
            }
        }

        public String CategoryName
        {
            get
            {
                return m_categoryName;
            }
            set
            {
                m_categoryName = value;
            }
        }

        public String CategoryLabel
        {
            get
            {
                return m_categoryLabel;
            }
            set
            {
                m_categoryLabel = value;
            }
        }

        public bool ReadOnly
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return m_readOnly;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                m_readOnly = value;
            }
        }

        public bool IsStation
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return m_isStation;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                m_isStation = value;
            }
        }

        public bool Hidden
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return m_hidden;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                m_hidden = value;
            }
        }

        public IWParameterType Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }

        public long Priority
        {
            get
            {
                return m_priority;
            }
            set
            {
                m_priority = value;
            }
        }

        #endregion Properties 
    }

    #endregion Classes 

}

namespace IWBridge.ShapeImport
{
    #region Classes 

    /// <summary>
    /// One placed part: key, family and size guids, size name, cache name, a point path, a
    /// transform, and parameter values with their naming metadata. Parameters and ParameterTypes
    /// are separate dictionaries keyed by string. Nothing here keeps their key sets in step.
    /// </summary>
    public class PartInstance 
    {
        #region Fields 

        private String m_key;

        private String m_partFamilyGUID;

        private String m_partSizeGUID;

        private String m_partSizeName;

        private String m_cacheName;

        private System.Collections.Generic.List<Position> m_path;

        private Matrix m_transform;

        private System.Collections.Generic.Dictionary<string, string> m_parameters;

        private System.Collections.Generic.Dictionary<string, PropertyNaming> m_parametersType;

        #endregion Fields 

        #region Constructors 

        /// <summary>
        /// Only the path and the two dictionaries are created. All strings and Transform stay null
        /// until set.
        /// </summary>
        public PartInstance()
        {
            m_path = new System.Collections.Generic.List<Position>();
            m_parameters = new System.Collections.Generic.Dictionary<string, string>();
            m_parametersType = new System.Collections.Generic.Dictionary<string, PropertyNaming>();
        }    // End of constructor

        #endregion Constructors 

        #region Properties 

        public String Key
        {
            get
            {
                return m_key;
            }
            set
            {
                m_key = value;
            }
        }

        public String PartFamilyGUID
        {
            get
            {
                return m_partFamilyGUID;
            }
            set
            {
                m_partFamilyGUID = value;
            }
        }

        public String PartSizeGUID
        {
            get
            {
                return m_partSizeGUID;
            }
            set
            {
                m_partSizeGUID = value;
            }
        }

        public String PartSizeName
        {
            get
            {
                return m_partSizeName;
            }
            set
            {
                m_partSizeName = value;
            }
        }

        public String CacheName
        {
            get
            {
                return m_cacheName;
            }
            set
            {
                m_cacheName = value;
            }
        }

        public System.Collections.Generic.List<Position> Path
        {
            get
            {
                return m_path;
            }
        }

        public Matrix Transform
        {
            get
            {
                return m_transform;
            }
            set
            {
                m_transform = value;
            }
        }

        public System.Collections.Generic.Dictionary<string, string> Parameters
        {
            get
            {
                return m_parameters;
            }
        }

        public System.Collections.Generic.Dictionary<string, PropertyNaming> ParameterTypes
        {
            get
            {
                return m_parametersType;
            }
        }

        #endregion Properties 
    }
    /// <summary>
    /// Base record for an imported feature. It holds identity (id, guid, numeric ids), category, a
    /// unit scale, three pairs of value and metadata dictionaries, and lists of parts, extrusions,
    /// end planes, geometry records, parametric references and object ids.
    /// </summary>
    public class Feature 
    {
        #region Fields 

        private System.Collections.Generic.Dictionary<string, PropertyNaming> m_parametersType;

        private System.Collections.Generic.Dictionary<string, string> m_staticParameters;

        private System.Collections.Generic.Dictionary<string, PropertyNaming> m_staticParametersType;

        private System.Collections.Generic.Dictionary<string, string> m_dataIdentityParameters;

        private System.Collections.Generic.Dictionary<string, PropertyNaming> m_dataIdentityParametersType;

        private String m_id;

        private String m_typeName;

        // Instantiation of parts.
        private System.Collections.Generic.List<PartInstance> m_partInstances;

        // Geometry
        private System.Collections.Generic.List<Extrusion> m_extrusions;

        private System.Collections.Generic.List<EndPlane> m_endPlanes;

        private System.Collections.Generic.List<Mesh> m_meshes;

        private System.Collections.Generic.List<AcisGeometry> m_acisGeometries;

        private System.Collections.Generic.List<ParametricReference> m_parametricReferences;

        private System.Collections.Generic.List<long> m_objIds;

        private String m_guid;

        /// <summary>
        /// Cid, ImxFid and SourceFid all start at -1, and both constructors leave them there. A
        /// value of -1 means the caller has not assigned them.
        /// </summary>
        private long m_cid = -1;

        private long m_imxFid = -1;

        private long m_sourceFid = -1;

        private String m_category;

        /// <summary>
        /// Defaults to 1. This class only stores the value; nothing here multiplies any coordinate
        /// by it.
        /// </summary>
        private double m_unitScale = 1;

        #endregion Fields 

        #region Constructors 

        /// <summary>
        /// Creates every collection exposed by a property, so a new Feature can be filled without
        /// null checks on those collections.
        /// </summary>
        public Feature()
        {
            m_partInstances = new System.Collections.Generic.List<PartInstance>();
            m_extrusions = new System.Collections.Generic.List<Extrusion>();
            m_endPlanes = new System.Collections.Generic.List<EndPlane>();
            m_acisGeometries = new System.Collections.Generic.List<AcisGeometry>();
            m_parametricReferences = new System.Collections.Generic.List<ParametricReference>();
            m_staticParameters = new System.Collections.Generic.Dictionary<string, string>();
            m_staticParametersType = new System.Collections.Generic.Dictionary<string, PropertyNaming>();
            m_dataIdentityParameters = new System.Collections.Generic.Dictionary<string, string>();
            m_dataIdentityParametersType = new System.Collections.Generic.Dictionary<string, PropertyNaming>();
            m_parametersType = new System.Collections.Generic.Dictionary<string, PropertyNaming>();
            m_objIds = new System.Collections.Generic.List<long>();
        }    // End of constructor

        /// <summary>
        /// Builds a feature from a native pointer. It chains to the parameterless constructor
        /// first, so that m_objIds exists before the loop adds to it. The pointer has to stay valid
        /// for the whole call, since every NativeMethods call reads through it.
        /// </summary>
        public unsafe Feature(alx.ShapeExport.Feature* unmanagedFeature) : this()
        {
            // Id and guid are read through NativeMethods and turned into managed strings.
            // Category, type name and the numeric ids other than ObjIds are not set here.
            m_id = new System.String(NativeMethods.WideCStr(NativeMethods.FeatureId(unmanagedFeature)));
            m_guid = new System.String(NativeMethods.WideCStr(NativeMethods.FeatureGuid(unmanagedFeature)));
            // Reads the count once, then fetches ids 0 through count − 1 in order. ObjIds keeps
            // the native order. A count of zero or less leaves the list empty.
            int objIdCount = NativeMethods.FeatureObjIdCount(unmanagedFeature);
            for (int i = 0; i < objIdCount; i = i + 1)
            {
                m_objIds.Add(NativeMethods.FeatureObjId(unmanagedFeature, i));
            }
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
        }    // End of constructor

        #endregion Constructors 

        #region Properties 

        public double UnitScale
        {
            get
            {
                return m_unitScale;
            }
            set
            {
                m_unitScale = value;
            }
        }

        public String ID
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }

        public String Guid
        {
            get
            {
                return m_guid;
            }
            set
            {
                m_guid = value;
            }
        }

        public long SourceFid
        {
            get
            {
                return m_sourceFid;
            }
            set
            {
                m_sourceFid = value;
            }
        }

        public long ImxFid
        {
            get
            {
                return m_imxFid;
            }
            set
            {
                m_imxFid = value;
            }
        }

        public long Cid
        {
            get
            {
                return m_cid;
            }
            set
            {
                m_cid = value;
            }
        }

        public String ComponentTypeName
        {
            get
            {
                return m_typeName;
            }
            set
            {
                m_typeName = value;
            }
        }

        public String Category
        {
            get
            {
                return m_category;
            }
            set
            {
                m_category = value;
            }
        }
        public System.Collections.Generic.List<PartInstance> PartInstances
        {
            get
            {
                return m_partInstances;
            }
        }

        public System.Collections.Generic.List<Extrusion> Extrusions
        {
            get
            {
                return m_extrusions;
            }
        }

        public System.Collections.Generic.List<EndPlane> EndPlanes
        {
            get
            {
                return m_endPlanes;
            }
        }

        public System.Collections.Generic.List<long> ObjIds
        {
            get
            {
                return m_objIds;
            }
        }

        public System.Collections.Generic.List<AcisGeometry> AcisGeometries
        {
            get
            {
                return m_acisGeometries;
            }
        }

        public System.Collections.Generic.List<ParametricReference> ParametricReferences
        {
            get
            {
                return m_parametricReferences;
            }
        }

        /// <summary>
        /// These dictionary properties are virtual, so a subclass can return different
        /// dictionaries. Each getter in this class returns the live dictionary, so callers add
        /// entries directly.
        /// </summary>
        public virtual System.Collections.Generic.Dictionary<string, string> StaticParameters { get => m_staticParameters; }
        public virtual System.Collections.Generic.Dictionary<string, string> DataIdentityParameters { get => m_dataIdentityParameters; }
        public virtual System.Collections.Generic.Dictionary<string, PropertyNaming> StaticParametersType { get => m_staticParametersType; }
        public virtual System.Collections.Generic.Dictionary<string, PropertyNaming> DataIdentityParametersType { get => m_dataIdentityParametersType; }
        public virtual System.Collections.Generic.Dictionary<string, PropertyNaming> ParameterTypes { get => m_parametersType; }

        #endregion Properties 
    }

    #endregion Classes 
}

namespace IWBridge.ShapeImport
{
    #region Classes 

    /// <summary>
    /// Closed 2D point sequence flagged as exterior or not, with a lazily cached 2D bounding box.
    /// </summary>
    public class Loop
    {
        #region Fields 

        private bool m_exterior;

        private System.Collections.Generic.List<Position2d> m_positions;

        private BBox2d m_bbox;

        #endregion Fields 

        #region Constructors 

        public Loop([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool exterior)
        {
            m_exterior = exterior;
            m_positions = new System.Collections.Generic.List<Position2d>();
            m_bbox = new BBox2d();
        }    // End of constructor


        #endregion Constructors 

        #region Properties 

        public bool Exterior
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return m_exterior;
            }
        }

        /// <summary>
        /// The first read while invalid adds every position, and later reads return the cached box.
        /// Points added or moved afterwards are not reflected, and an empty loop gives an invalid
        /// box that is recomputed on every read.
        /// </summary>
        public BBox2d BBox
        {
            get
            {
                if (!m_bbox . IsValid)
                {
                    for (int i = 0; i < m_positions . Count; i = i + 1)
                    {
                        m_bbox . Add(m_positions[i]);
                    }
                }
                System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
                return m_bbox;
            }
        }

        public System.Collections.Generic.List<Position2d> Positions
        {
            get
            {
                return m_positions;
            }
        }

        #endregion Properties 
    }
    /// <summary>
    /// Set of loops whose box is merged from the loops' own cached boxes.
    /// </summary>
    public class CrossSection
    {
        #region Fields 

        private System.Collections.Generic.List<Loop> m_loops;

        private BBox2d m_bbox;

        #endregion Fields 

        #region Constructors 

        public CrossSection()
        {
            m_loops = new System.Collections.Generic.List<Loop>();
            m_bbox = new BBox2d();
        }    // End of constructor

        #endregion Constructors 

        #region Properties 

        public BBox2d BBox
        {
            get
            {
                // Reading a loop's BBox here also fills that loop's cache. Invalid loop boxes are
                // skipped by BBox2d.Add, and loops added after the first valid read are ignored.
                if (!m_bbox . IsValid)
                {
                    for (int i = 0; i < m_loops . Count; i = i + 1)
                    {
                        m_bbox . Add(m_loops[i] . BBox);
                    }
                }
                System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
                return m_bbox;
            }
        }

        public System.Collections.Generic.List<Loop> Loops
        {
            get
            {
                return m_loops;
            }
        }

        #endregion Properties 
    }
    /// <summary>
    /// Cross sections for one part size, together with a file path and a combined box. The part
    /// size guid and file path start null.
    /// </summary>
    public class CrossSections
    {
        #region Fields 

        private System.Collections.Generic.List<CrossSection> m_crossSections;

        private String m_partSizeGUID;

        private String m_filePath;

        // The overall bounding box for this set of cross sections.
        private BBox2d m_bbox;

        #endregion Fields 

        #region Constructors 

        public CrossSections()
        {
            m_crossSections = new System.Collections.Generic.List<CrossSection>();
            m_bbox = new BBox2d();
        }    // End of constructor

        #endregion Constructors 

        #region Properties 

        public String PartSizeGUID
        {
            get
            {
                return m_partSizeGUID;
            }
            set
            {
                m_partSizeGUID = value;
            }
        }

        public String FilePath
        {
            get
            {
                return m_filePath;
            }
            set
            {
                m_filePath = value;
            }
        }

        public BBox2d BBox
        {
            get
            {
                // Fills the combined box from each cross section, which in turn fills each loop's
                // box. Reading this one property can therefore compute the whole Loop →
                // CrossSection → CrossSections chain. Later reads reuse the result.
                if (!m_bbox . IsValid)
                {
                    for (int i = 0; i < m_crossSections . Count; i = i + 1)
                    {
                        m_bbox . Add(m_crossSections[i] . BBox);
                    }
                }
                System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
                return m_bbox;
            }
        }

        public System.Collections.Generic.List<CrossSection> Sections
        {
            get
            {
                return m_crossSections;
            }
        }

        #endregion Properties 
    }

    #endregion Classes
}

namespace IWBridge.ShapeImport
{
    #region Classes 

    /// <summary>
    /// Feature subclass that adds child features, per-size cross sections, an analytical model JSON
    /// string, start and end points, terrain elevation bounds and alignment distances.
    /// </summary>
    public class Structure : Feature
    {
        #region Fields 

        private System.Collections.Generic.List<Feature> m_components;

        private System.Collections.Generic.List<CrossSections> m_partSizes;

        private String m_analyticalModelJson;

        private Position m_startPoint;

        private Position m_endPoint;

        private double m_minTerrainElevation;

        private double m_maxTerrainElevation;

        private double m_startDistanceAlongAlignment;

        private double m_endDistanceAlongAlignment;

        #endregion Fields 

        #region Constructors 

        /// <summary>
        /// The base Feature() constructor runs first, so all inherited collections exist.
        /// StartPoint, EndPoint and AnalyticalModelJson stay null, and the doubles stay 0, until
        /// the caller sets them.
        /// </summary>
        public Structure()
        {
            m_components = new System.Collections.Generic.List<Feature>();
            m_partSizes = new System.Collections.Generic.List<CrossSections>();
        }    // End of constructor

        #endregion Constructors 

        #region Properties 

        public Position StartPoint
        {
            get
            {
                return m_startPoint;
            }
            set
            {
                m_startPoint = value;
            }
        }

        public Position EndPoint
        {
            get
            {
                return m_endPoint;
            }
            set
            {
                m_endPoint = value;
            }
        }

        public double MinTerrainElevation
        {
            get
            {
                return m_minTerrainElevation;
            }
            set
            {
                m_minTerrainElevation = value;
            }
        }

        public double MaxTerrainElevation
        {
            get
            {
                return m_maxTerrainElevation;
            }
            set
            {
                m_maxTerrainElevation = value;
            }
        }

        public double StartDistanceAlongAlignment
        {
            get
            {
                return m_startDistanceAlongAlignment;
            }
            set
            {
                m_startDistanceAlongAlignment = value;
            }
        }

        public double EndDistanceAlongAlignment
        {
            get
            {
                return m_endDistanceAlongAlignment;
            }
            set
            {
                m_endDistanceAlongAlignment = value;
            }
        }
        public System.Collections.Generic.List<Feature> Components
        {
            get
            {
                return m_components;
            }
        }
        public System.Collections.Generic.List<CrossSections> PartSizes
        {
            get
            {
                return m_partSizes;
            }
        }
        public String AnalyticalModelJson
        {
            get
            {
                return m_analyticalModelJson;
            }
            set
            {
                m_analyticalModelJson = value;
            }
        }

        #endregion Properties 

    }
    /// <summary>
    /// Feature subclass that adds no members of its own.
    /// </summary>
    public unsafe class LinearDecoration : Feature
    {
        #region Constructors 

        /// <summary>
        /// Passes the native pointer to Feature's native constructor, cast to the base native
        /// feature type, so id, guid and object ids are read there.
        /// </summary>
        public LinearDecoration(alx.ShapeExport.LinearDecoration* unmanagedDecoration) : base((alx.ShapeExport.Feature*)unmanagedDecoration)
        {
        }

        public LinearDecoration()
        {
        }

        #endregion Constructors 

    }
    /// <summary>
    /// Feature subclass carrying a station value.
    /// </summary>
    public unsafe class KeySection : Feature
    {
        #region Fields 

        private double m_station;

        #endregion Fields 

        #region Constructors 

        public KeySection(alx.ShapeExport.Road.KeySection* unmanagedSection) : base((alx.ShapeExport.Feature*)unmanagedSection)
        {
            // The base constructor has already read the common feature fields from the same
            // pointer. Only the station is read here. The parameterless constructor leaves Station
            // at 0.
            m_station = NativeMethods.KeySectionStation(unmanagedSection);
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
        }

        public KeySection()
        {
        }

        #endregion Constructors 

        #region Properties 

        public double Station
        {
            get
            {
                return m_station;
            }
            set
            {
                m_station = value;
            }
        }

        #endregion Properties 
    }
    public unsafe partial class Road : Feature
    {
        #region Fields 

        /// <summary>
        /// The alignment identity and JSON strings below are set from native data by the pointer
        /// constructor. With the parameterless constructor they stay null.
        /// </summary>
        private String m_alignmentGuid;

        private String m_alignmentName;

        private String m_alignment3dJson;

        private bool m_hasStructures;

        private double m_structureRangeStartStation;

        private double m_structureRangeEndStation;

        private double m_structureRangeStartDistance;

        private double m_structureRangeEndDistance;

        private double m_startDistanceAlongAlignment;

        private double m_endDistanceAlongAlignment;

        private System.Collections.Generic.Dictionary<double, KeySection> m_keySections;

        #endregion Fields 

        #region Constructors 

        /// <summary>
        /// Reads the base feature fields first, through the cast pointer. Then it reads the
        /// alignment strings, the structure flag, the station and distance ranges, and the start
        /// and end distances, and it reads key sections last.
        /// </summary>
        public Road(alx.ShapeExport.Road* unmanagedRoad) : base((alx.ShapeExport.Feature*)unmanagedRoad)
        {
            m_alignmentGuid = new System.String(NativeMethods.WideCStr(NativeMethods.RoadAlignmentGuid(unmanagedRoad)));
            m_alignmentName = new System.String(NativeMethods.WideCStr(NativeMethods.RoadAlignmentName(unmanagedRoad)));
            // The JSON string is read with CStr rather than WideCStr, unlike the guid and name
            // above.
            m_alignment3dJson = new System.String(NativeMethods.CStr(NativeMethods.RoadAlignment3dJson(unmanagedRoad)));
            m_hasStructures = NativeMethods.RoadHasStructures(unmanagedRoad);
            m_structureRangeStartStation = NativeMethods.RoadStructureRangeStartStation(unmanagedRoad);
            m_structureRangeEndStation = NativeMethods.RoadStructureRangeEndStation(unmanagedRoad);
            m_structureRangeStartDistance = NativeMethods.RoadStructureRangeStartDistance(unmanagedRoad);
            m_structureRangeEndDistance = NativeMethods.RoadStructureRangeEndDistance(unmanagedRoad);
            m_startDistanceAlongAlignment = NativeMethods.RoadStartDistanceAlongAlignment(unmanagedRoad);
            m_endDistanceAlongAlignment = NativeMethods.RoadEndDistanceAlongAlignment(unmanagedRoad);
            // Runs after every scalar field has been filled, so ReadKeySections sees a fully set
            // Road apart from key sections.
            ReadKeySections(unmanagedRoad);
        }

        /// <summary>
        /// Empty road: no structures, all ranges and distances 0, and an empty key-section
        /// dictionary. The alignment strings stay null.
        /// </summary>
        public Road()
        {
            m_hasStructures = false;
            m_structureRangeStartStation = 0;
            m_structureRangeEndStation = 0;
            m_structureRangeStartDistance = 0;
            m_structureRangeEndDistance = 0;
            m_startDistanceAlongAlignment = 0;
            m_endDistanceAlongAlignment = 0;
            m_keySections = new System.Collections.Generic.Dictionary<double, KeySection>();
        }

        #endregion Constructors 

        #region Properties 

        public String AlignmentGuid
        {
            get
            {
                return m_alignmentGuid;
            }
            set
            {
                m_alignmentGuid = value;
            }
        }

        public String AlignmentName
        {
            get
            {
                return m_alignmentName;
            }
            set
            {
                m_alignmentName = value;
            }
        }

        public String Alignment3dJson
        {
            get
            {
                return m_alignment3dJson;
            }
            set
            {
                m_alignment3dJson = value;
            }
        }

        public bool HasStructures
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return m_hasStructures;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                m_hasStructures = value;
            }
        }
        public double StructureRangeStartStation
        {
            get
            {
                return m_structureRangeStartStation;
            }
            set
            {
                m_structureRangeStartStation = value;
            }
        }

        public double StructureRangeEndStation
        {
            get
            {
                return m_structureRangeEndStation;
            }
            set
            {
                m_structureRangeEndStation = value;
            }
        }

        public double StructureRangeStartDistance
        {
            get
            {
                return m_structureRangeStartDistance;
            }
            set
            {
                m_structureRangeStartDistance = value;
            }
        }

        public double StructureRangeEndDistance
        {
            get
            {
                return m_structureRangeEndDistance;
            }
            set
            {
                m_structureRangeEndDistance = value;
            }
        }

        public double StartDistanceAlongAlignment
        {
            get
            {
                return m_startDistanceAlongAlignment;
            }
            set
            {
                m_startDistanceAlongAlignment = value;
            }
        }

        public double EndDistanceAlongAlignment
        {
            get
            {
                return m_endDistanceAlongAlignment;
            }
            set
            {
                m_endDistanceAlongAlignment = value;
            }
        }

        //GEOMETRY
        public System.Collections.Generic.Dictionary<double, KeySection> KeySections
        {
            // Returns the live dictionary, keyed by double. A lookup only matches a key that is
            // exactly equal, so a station computed by a different route may miss because of
            // rounding.
            get
            {
                return m_keySections;
            }
        }

        #endregion Properties 
    }
    public unsafe partial class IMXReader : System.IDisposable
    {
        #region Fields 

        /// <summary>
        /// Native model this reader owns. It starts null. DeleteModel frees it and sets it back to
        /// null.
        /// </summary>
        private alx.ShapeExport.Model* mImxModel;

        private String mFileName;

        private bool mDelayLoadMeshes;

        private bool mDelayLoadSAT;

        #endregion Fields 

        #region Constructors 

        /// <summary>
        /// Does no native work: it stores the file name, leaves the model pointer null and sets
        /// both delay-load flags to false.
        /// </summary>
        public IMXReader(String fileName)
        {
            mImxModel = null;
            mFileName = fileName;
            mDelayLoadMeshes = false;
            mDelayLoadSAT = false;
        }    // End of constructor

        #endregion Constructors 

        #region Methods 

        /// <summary>
        /// Frees the native model if one exists. The pointer is copied to a local and checked for
        /// null, and the field is cleared only after DestroyModel and Delete return. A second call,
        /// such as a repeated Dispose, finds null and does nothing.
        /// </summary>
        private void DeleteModel()
        {
            alx.ShapeExport.Model* model = mImxModel;
            if (model != null)
            {
                NativeMethods.DestroyModel(model);
                NativeMethods.Delete(model, 296ul);
                mImxModel = null;
            }
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
        }    // End of DeleteModel

        /// <summary>
        /// Uses only the feature's ObjIds, passing them with mergeVertices to the overload that
        /// takes the id list. A null feature throws NullReferenceException before any native call.
        /// </summary>
        public System.Collections.Generic.List<Mesh> ReadOptimizedMeshes(Feature featureRecord, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool mergeVertices)
        {
            System.Collections.Generic.List<Mesh> meshes = ReadOptimizedMeshes(featureRecord . ObjIds, mergeVertices);
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
            return meshes;
        }

        /// <summary>
        /// Calls InitModel first and returns an empty string when it fails, so callers cannot tell
        /// a failed load from a blank version. On success, it turns the native version string into
        /// a managed string.
        /// </summary>
        public String ImxVersion()
        {
            if (!InitModel())
            {
                return "";
            }
            String version = new System.String(NativeMethods.WideCStr(NativeMethods.ModelImxVersion(mImxModel)));
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
            return version;
        }    // End of ImxVersion

        /// <summary>
        /// Works the same way as ImxVersion: InitModel must succeed, otherwise an empty string is
        /// returned, and on success the native fingerprint id is returned as a managed string.
        /// </summary>
        public String ImxFingerprintId()
        {
            if (!InitModel())
            {
                return "";
            }
            String fingerprintId = new System.String(NativeMethods.WideCStr(NativeMethods.ModelFingerprintId(mImxModel)));
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
            return fingerprintId;
        }    // End of ImxFingerprintId

        /// <summary>
        /// Frees the native model only when disposing is true. A call with false does nothing in
        /// this class.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DeleteModel();
            }
        }    // End of Dispose

        /// <summary>
        /// Standard disposal: it frees the native model through Dispose(true). Afterwards,
        /// ImxVersion and ImxFingerprintId will call InitModel again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize tells the runtime not to run a finalizer for this object, since
            // cleanup has already been done here.
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
        }    // End of Dispose

        #endregion Methods 
    }

    #endregion Classes 

}
