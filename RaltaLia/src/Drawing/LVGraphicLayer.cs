/*
 * Holds an ordered list of LVVectorObject items with a minimum and maximum visible zoom and a
 * layer id. List position sets drawing sequence. FindFirstIndexWithHigherDrawingOrder and AddAt
 * let a caller place an object by its DrawingOrder. Lookups scan from the front and return the
 * first match by type and Id, or by name. Draw reads neither the zoom range nor LayerId; they are
 * only stored and exposed.
 */
#region Namespaces

using System;
using System.Collections;
using System.Runtime.InteropServices;

#endregion

namespace RaltaLia.Drawing
{
	#region LVGraphicLayer class

   internal class LVGraphicLayer : CollectionBase
   {
      #region Private Fields

      private float mMaxVisibleZoom;
      private float mMinVisibleZoom;
      private int mLayerId;

      #endregion

      #region Constructors

      public LVGraphicLayer ()
      {
         this.mMaxVisibleZoom = ( float ) 1;
         this.mMinVisibleZoom = ( float ) 1;
         this.mLayerId = -1;
      }
      public LVGraphicLayer ( float paramMinVisibleZoom,  float paramMaxVisibleZoom, int paramLayerId )
      {
         this.mMaxVisibleZoom = ( float ) 1;
         this.mMinVisibleZoom = ( float ) 1;
         this.mLayerId = -1;
         this.mMinVisibleZoom = paramMinVisibleZoom;
         this.mMaxVisibleZoom = paramMaxVisibleZoom;
         this.mLayerId = paramLayerId;
      }

      public LVGraphicLayer ( ICollection paramLVVectorObjects )
      {
         this.mMaxVisibleZoom = ( float ) 1;

         this.mMinVisibleZoom = ( float ) 1;

         this.mLayerId = -1;

         // Each element is cast to LVVectorObject as it is enumerated. An element of another type
         // throws InvalidCastException part way, and the items before it stay added. A null
         // collection throws NullReferenceException.
         foreach ( LVVectorObject o in paramLVVectorObjects )
            this.List.Add ( o );
      }

      #endregion

      #region Property Accessors

      #region MinVisibleZoom

		[ComVisible ( true )]
      public float MinVisibleZoom
      {
			[ComVisible ( true )]
			get { return mMinVisibleZoom; }
			[ComVisible ( true )]
         set { mMinVisibleZoom = value; }
      }

      #endregion

      #region MaxVisibleZoom

		[ComVisible ( true )]
      public float MaxVisibleZoom
      {
			[ComVisible ( true )]
			get { return mMaxVisibleZoom; }
			[ComVisible ( true )]
			set { mMaxVisibleZoom = value; }
      }

      #endregion

      #region LayerId

		[ComVisible ( true )]
      public int LayerId
      {
			[ComVisible ( true )]
			get { return mLayerId; }
			[ComVisible ( true )]
         set { mLayerId = value; }
      }

      #endregion

      #region LVVectorObject ( int paramIndex )

		[ComVisible ( true )]
      public LVVectorObject this [int paramIndex]
      {
			[ComVisible ( true )]
			get { return ( LVVectorObject ) this.List [ paramIndex ]; }
			[ComVisible ( true )]
			set { this.List [ paramIndex ] = value; }
      }

      #endregion

      #endregion

      #region Draw ( IDrawingEngine paramDrawingEngine )

		[ComVisible ( true )]
      public void Draw ( IDrawingEngine paramDrawingEngine )
      {
         // Objects are drawn from index 0 upward, so a later object is drawn after, and can paint
         // over, earlier ones.
         for ( int i = 0; i < this.List.Count; i++ )
            ( ( LVVectorObject ) this.List [ i ] ).Draw ( paramDrawingEngine );
      }

      #endregion

      #region Add ( LVVectorObject o )

		[ComVisible ( true )]
      public void Add ( LVVectorObject o )
      {
         this.List.Add ( o );
      }

      #endregion

	   #region AddAt ( LVVectorObject o, int index )
		[ComVisible ( true )]
      public void AddAt ( LVVectorObject o, int index )
      {
         // Insert shifts the object at index and all after it one place toward the end. An index
         // equal to Count appends; a negative index or one above Count throws
         // ArgumentOutOfRangeException.
         this.List.Insert( index,  o );
      }

      #endregion

	   #region FindFirstIndexWithHigherDrawingOrder - return -1 if doesn't find an object with higher drawing order

		[ComVisible ( true )]
      public int FindFirstIndexWithHigherDrawingOrder ( float drawingOrder )
      {
         // Returns the first index whose DrawingOrder is strictly greater than the argument; with
         // orders 1, 2, 2, 5 and an argument of 2 the result is 3. Equal orders are passed over,
         // so inserting at the result puts a new object after those of the same order. -1 means
         // none is higher and cannot be passed to AddAt.
         for ( int i = 0; i < this.List.Count; i++ )
				if (((LVVectorObject)this.List[i]).DrawingOrder > drawingOrder)
					return i;
         return ( -1 );
      }

      #endregion

      #region GetObject( Type aType, int aId )

		[ComVisible ( true )]
       public LVVectorObject GetObject(System.Type aType, int aId)
       {
           // IsInstanceOfType also matches derived types; the first element matching both type and
           // Id is returned.
           for(int i=0; i<this.List.Count; i++)
               if ( ( aType.IsInstanceOfType ( this.List[i] ) ) && ( ( ( LVVectorObject ) this.List [ i ] ).Id == aId ) )
                   return ( ( LVVectorObject ) this.List [ i ] );
           return null;
       }
       
      #endregion

	   #region GetObject( String aName )
		[ComVisible ( true )]
       public LVVectorObject GetObject(String aName)
       {
		 // The argument is upper-cased with the current culture, but stored names are compared
		 // unchanged with ordinal, case-sensitive equality, so only upper-case stored names can
		 // match.
		 string lName = aName.ToUpper ( );
         for(int i=0; i<this.List.Count; i++)
			if (((LVVectorObject)this.List[i]).Name == lName)
                   return ( ( LVVectorObject ) this.List [ i ] );
           return null;
       }
      #endregion
		
       #region GetObjectOrder ( String aName )
		[ComVisible ( true )]
       public int GetObjectOrder(String aName)
       {
		 // Same match rule as GetObject(String), but returns the list position instead of the
		 // object, or -1.
		 string lName = aName.ToUpper ( );
         for(int i=0; i<this.List.Count; i++)
			if (((LVVectorObject)this.List[i]).Name == lName)
					return i;
		   return -1;
       }
      #endregion
   }

   #endregion
}
