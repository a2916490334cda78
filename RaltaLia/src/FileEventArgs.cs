/*
 * Event data that names a file by id, one of its LVFile.ParamId parameters and an optional index,
 * all writable after construction.
 */
using System;

namespace RaltaLia
{
    class FileEventArgs : EventArgs
    {
        protected int fileId;
        protected LVFile.ParamId paramId;

        public FileEventArgs(int aFileId, LVFile.ParamId aParamId)
        {
            // -1 is the index when none is given.
            index = -1;
            fileId = aFileId;
            paramId = aParamId;
        }

        protected int index;

        public FileEventArgs(int aFileId, LVFile.ParamId aParamId,int aIndex)
        {
            // The -1 default is overwritten by aIndex just below, so this constructor always keeps
            // the passed index.
            index = -1;
            fileId = aFileId;
            paramId = aParamId;
            index = aIndex;
        }

        public int FileId
        {
            get { return fileId; }
            set { fileId = value; }
        }
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        public LVFile.ParamId ParamId
        {
            get { return paramId; }
            set { paramId = value; }
        }
    }
}
