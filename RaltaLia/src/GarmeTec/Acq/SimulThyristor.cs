/*
 * Simulates a thyristor controller's 7-byte readback. WriteCommand takes the function code (byte
 * 0), input selector (bits 1 and 2 of byte 3) and start bit. SetThyristorSimParam supplies a list
 * of at least seven entries plus the AI1 value. Both rebuild the frame, and ReadData copies it
 * without recomputing.
 */
using System;
using System.Collections;

using RaltaLia.Acq;		

namespace RaltaLia.GarmeTec.Acq
{
	class SimulThyristor
	{
		private const int NB_BYTES_TO_TRANSFER = 7;

		private int thyristorFct=0;
		private int thyristorCmdInput=0;
		private float ai1DC=0;
		private bool thyristorStarted=false;

		byte[] thyristorData = new byte[NB_BYTES_TO_TRANSFER];
		private ArrayList thyristorSimulParam=new ArrayList();

		public SimulThyristor()
		{			
		}
		
		
		public void WriteCommand(byte [] cmd)
		{
			thyristorFct=cmd[0];
			thyristorCmdInput=cmd[3]&0x06;
			thyristorStarted=((cmd[3]&0x01)!=0);

			UpdateThyristorData();
		}

		public void SetThyristorSimParam(ArrayList data, float ai1)
		{
			thyristorSimulParam=data;
			ai1DC=ai1;
			UpdateThyristorData();
		}

		public byte [] ReadData(byte [] data)
		{						
			for(int i=0;i<NB_BYTES_TO_TRANSFER;i++)
			{
				data[i]=thyristorData[i];
			}
			return data;
		}
		
		
		private void UpdateThyristorData()
		{
			// With fewer than seven entries, the frame keeps its previous bytes.
			if((thyristorSimulParam.Count > 6))
			{		
				float angle;
													
				// Functions 0x40 to 0x4D use entry 0 in degrees (90 maps to 2047.5) or, when an
				// input bit is set, AI1 over 0..10 mapped onto 0..4095.
				if((thyristorFct>=0x40)&&(thyristorFct<=0x4D))
				{						
					if(thyristorCmdInput==0)
						angle=Convert.ToSingle((string)thyristorSimulParam[0])/180*4095;
					else
						angle=ai1DC/10*4095; // AI1.continuous/10*4095

					Utils.ConvertFloatInTwoBytes(angle, ref thyristorData[0], ref thyristorData[1]);
				}
				else if((thyristorFct==0x50)||(thyristorFct==0x51)||(thyristorFct==0x52))
				{						
					// Functions 0x50 to 0x52 use entry 4 unscaled; other codes leave bytes 0 and 1
					// unchanged.
					angle=Convert.ToSingle((string)thyristorSimulParam[4]);
					Utils.ConvertFloatInTwoBytes(angle, ref thyristorData[0], ref thyristorData[1]);
				}			
        
				// Entries 1 to 3 are bools packed into bits 2, 1 and 0; true, false, true gives 5.
				thyristorData[2]=(byte)((((bool)thyristorSimulParam[1]==true)?4:0) + 
					(((bool)thyristorSimulParam[2]==true)?2:0)+
					(((bool)thyristorSimulParam[3]==true)?1:0));

				// Entries 5 and 6 are strings parsed with the current culture.
				angle=Convert.ToSingle((string)thyristorSimulParam[5]);
				Utils.ConvertFloatInTwoBytes(angle, ref thyristorData[3], ref thyristorData[4]);

				angle=Convert.ToSingle((string)thyristorSimulParam[6]);
				Utils.ConvertFloatInTwoBytes(angle, ref thyristorData[5], ref thyristorData[6]);
            }
		}

	}
}
