/*
 * Fills a road's key-section table from its native road, keyed by station.
 */
using System;



namespace IWBridge.ShapeImport
{
    #region Classes 

    public unsafe partial class Road
    {
        #region Methods 

        private void ReadKeySections(alx.ShapeExport.Road* unmanagedRoad)
        {
            // Replaces any earlier table; sections are read in native order, so when two share a
            // station the later one overwrites the earlier.
            m_keySections = new System.Collections.Generic.Dictionary<double, KeySection>();
            int sectionCount = NativeMethods.RoadKeySectionCount(unmanagedRoad);
            for (int i = 0; i < sectionCount; i = i + 1)
            {
                KeySection section = new KeySection(NativeMethods.RoadKeySection(unmanagedRoad, i));
                m_keySections[section.Station] = section;
            }
            System.GC.KeepAlive(this);               // Ensure not finalized early by the runtime
        }    // End of ReadKeySections

        #endregion Methods 
    }

    #endregion Classes 

}
