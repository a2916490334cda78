/*
 * Holds a four-part version number fixed at construction and exposes each part read-only.
 */
using System;

namespace RaltaLia.Acq
{
    class LVVersion
    {
        private ushort mMajor, mMinor, mBuild, mRevision;

        public LVVersion(ushort major, ushort minor, ushort build, ushort revision)
        {
            mMajor = major;
            mMinor = minor;
            mBuild = build;
            mRevision = revision;
        }

        /// <summary>
        /// Joins major, minor and build only, so parts 2, 5, 13, 7 give "2.5.13" and the revision
        /// is dropped.
        /// </summary>
        public string Version { get { return mMajor + "." + mMinor + "." + mBuild; } }
        public ushort MajorVersion { get { return mMajor; } }
        public ushort MinorVersion { get { return mMinor; } }
        public ushort Build { get { return mBuild; } }
        public ushort Revision { get { return mRevision; } }
    }
}
