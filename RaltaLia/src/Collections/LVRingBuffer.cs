using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace RaltaLia.Collections
{
    // Type Description: 
    // This class is a generic ring buffer.
    // It simply acts like a ring buffer, adding and removing data in a FIFO manner.
    // When the buffer is full (size reached), the oldest data is removed when trying to add new data.
    internal class LVRingBuffer
    {
        // Methods

        // - Constructor and destructor
        public LVRingBuffer(Type aType, int aSize)
        {
            // We don't need to keep a track of what's being recorded data wise
            mReadPtr = 0;
            // The write pointer starts with the read pointer, so the two are equal both when the
            // buffer is empty and when it is full; mSize is what tells those apart.
            mWritePtr = 0;
            mAllocatedSize = aSize;
            mType = aType;

            // Instanciate it..
            Resize(mAllocatedSize);
            // Resize fills every slot with a placeholder, so the count is reset here; those
            // placeholders are never counted as readable entries.
            mSize = 0;
        }


        // - Properties 
        [ComVisible(true)]
        public int Size
        {
            [ComVisible(true)]
            get
            {
                lock (this.mSizeLock)
                {
                    return mSize;
                }
            }
        }


        // - Methods
        [ComVisible(true)]
        public bool IsEmpty()
        {
            return (Size == 0);
        }

        [ComVisible(true)]
        public bool IsFull()
        {
            lock (this.mSizeLock)
            {
                // Size takes mSizeLock again inside this lock; that works because Monitor locks
                // can be re-entered by the same thread.
                return (Size == mAllocatedSize);
            }
        }

        [ComVisible(true)]
        public virtual object Read()
        {
            // If we are empty, we return null
            object RetVal = null;

            // Lock the current reading session
            lock (this.mDataList)
            {
                if (!IsEmpty())
                {
                    // Reading leaves the object in its slot; the slot becomes free only because
                    // mReadPtr and mSize move.
                    RetVal = mDataList[mReadPtr];

                    // Update the Read Ptr
                    lock (this.mReadPtrLock)
                    {
                        mReadPtr = ComputeNextValue(mReadPtr);
                    }

                    // Update the size, we've just read
                    lock (this.mSizeLock)
                    {
                        mSize -= 1;
                    }
                }
            }

            // Return the data
            return RetVal;
        }

        [ComVisible(true)]
        public virtual void Write(object Data)
        {
            // Lock the current writing session
            lock (this.mDataList)
            {
                // If IsFull => Point the read pointer to the next location
                lock (this.mSizeLock)
                {
                    // Full buffer: advance the read pointer first, so the oldest entry is dropped
                    // before the write pointer overwrites its slot. With size 3 holding A,B,C,
                    // writing D moves reading to B and leaves B,C,D.
                    if (mSize == mAllocatedSize)
                    {
                        lock (this.mReadPtrLock)
                        {
                            mReadPtr = ComputeNextValue(mReadPtr);
                        }

                        // The size drops here and rises again below, so a write on a full buffer
                        // leaves the count at mAllocatedSize.
                        mSize -= 1;
                    }
                }

                // We are allowed to write to the ringbuffer, write, the size won't be modified
                lock (this.mWritePtrLock)
                {
                    // The slot under mWritePtr is always free at this point: either the buffer had
                    // room, or the read pointer was just moved past it.
                    mDataList[mWritePtr] = Data;
                    mWritePtr = ComputeNextValue(mWritePtr);
                }

                // Update the size
                lock (this.mSizeLock)
                {
                    // If we weren't full, we are now of a bit
                    if (mSize < mAllocatedSize)
                    {
                        mSize += 1;
                    }
                }
            }
        }


        // Private methods
        // Next ptr location
        protected int ComputeNextValue(int Value)
        {
            // Wraps to 0 on reaching mAllocatedSize, so with size 4 the indices run 0,1,2,3,0. A
            // size of 0 never reaches the wrap test's equality, so the buffer needs a size of at
            // least 1.
            Value += 1;
            if (Value == mAllocatedSize)
            {
                // Wrap around the array
                Value = 0;
            }
            return Value;
        }

        // Resize the ring buffer
        private void Resize(int newSize)
        {
            // Instanciate it
            if (mDataList == null)
            {
                mDataList= new ArrayList(newSize);
            }

            // Refill it
            lock (mDataList)
            {
                mDataList.Clear();
                // newSize must not be negative; ArrayList rejects a negative capacity before this
                // loop is reached.
                for (int i = 0; i < newSize; i++)
                {
                    // Each slot is pre-filled with a new instance of aType, which needs a public
                    // parameterless constructor; the placeholders are replaced by Write and never
                    // returned by Read while the buffer is empty.
                    object tmpO = mType.Assembly.CreateInstance(mType.FullName, false, System.Reflection.BindingFlags.CreateInstance, null, null, null, null);

                    // Add it to the list
                    mDataList.Add(tmpO);
                }
            }
        }
        protected int mSize;
        protected int mAllocatedSize;

        protected int mReadPtr;
        protected int mWritePtr;


        protected ArrayList mDataList;
        protected Type mType;


        // Locking object
        protected object mSizeLock = new object();
        protected object mReadPtrLock = new object();
        protected object mWritePtrLock = new object();
    }
}
