/*
 * Simulates an 8960 module that turns command frames into measurement frames. WriteCommand reads
 * the type (byte 1), the parameter selector (byte 2), a set-point flag (byte 3) and set-points
 * (bytes 4 to 7), and updates the simulated voltage, current, temperature, speed and torque. It
 * then always calls Generate8960Inputs, which rebuilds the frame that GetSignals returns.
 * Set8960SimParam picks the generator: state 0 gives load inputs, any other state gives
 * power-supply inputs. For converter types, the seconds that pass between consecutive commands of
 * the same type (delay) drive how the simulated values change.
 */
using System;

using System.Collections;


namespace RaltaLia.GarmeTec.Acq
{
	internal class Simul8960 
	{
	    private  int sourceLoadType=0;
		private int lastSourceLoadType=0;
		private  int parameterType=0;

		private float voltage=0;
		private float current=0;
		private float temperature=0;
		private float speed=0;
		private float torque=0;

	    private long lastTime=0;
		private double delay=0;
		private ArrayList  signals=new ArrayList();
		private int sourceLoadState=0;

		public Simul8960()
		{
		}

		public void WriteCommand(byte [] cmd)
		{
			sourceLoadType=cmd[1];
		    parameterType=cmd[2];//only for pwu & vsi

			// Parameter selector 0 or 1 handles voltage or current; any other value goes to the
			// speed and torque branch.
			if((parameterType==0)||(parameterType==1))//only for pwu & vsi
			{			           
				// Measurement types 0x01 to 0x0D change no state; only types 0x0E to 0x14 keep
				// time and values.
				switch(sourceLoadType)
				{
					case 0x01: //ac voltage
					case 0x02: //ac current
					case 0x03: //ac active power
					case 0x04: //ac reactive power
					case 0x05: //ac apparent power
					case 0x06: //ac power factor
					case 0x07: //dc voltage
					case 0x08: //dc current
					case 0x09: //dc power
					case 0x0A: //dc resistance
					case 0x0B: //dark resistance
					case 0x0C: //speed
					case 0x0D: //torque
						break;

					case 0x0E: //pic200w
					case 0x0F: //pic450w
					case 0x10: //chopper
					case 0x11://dual chopper
					case 0x12://dual chopper
					case 0x13://dual chopper inverted
					case 0x14://dual chopper inverted
						{
                            //save values for next call (delay)
						    DateTime myDT=DateTime.Now;
							long time=myDT.Ticks;

							// Same type as the previous command: delay becomes the elapsed
							// seconds, since Ticks count 100 ns (5,000,000 ticks gives 0.5 s).
							if(sourceLoadType==lastSourceLoadType)
							{
								delay=time-lastTime;
                                delay=delay/10000000;
							}
							else
							{
                                // A new type restarts the simulation with no elapsed time, zero
                                // current and temperature 20.
                                delay=0;
								if(sourceLoadType==0x08)//dc current
									voltage=-50;
								else
									voltage=0;
								current=0;
								temperature=20;
							}
							// Stored on every converter command, so the next delay is measured
							// from this call.
							lastTime=time;

							if(cmd[3]!=0)
							{
								if(parameterType==0)
								{
									// Big-endian 12-bit set-point from bytes 4 and 5, mapped from
									// 0..4095 onto about -154.7..+154.6; 2048 gives roughly 0.
									voltage=(UInt16)(cmd[4]*256+cmd[5]);
									voltage=voltage/4095 *309.3363f-154.70592f;
								}
								else
								{
									// Bytes 6 and 7 map 0..4095 onto about -8.60..+8.60; 0 gives
									// -8.6021.
									current=(UInt16)(cmd[6]*256+cmd[7]);
									current=current/4095 *17.2f-8.6021f;
								}							
							}				
						}break;
				}					
			}
			else
			{
				// Speed and torque keep the raw 16-bit set-point, with no scaling, only when byte
				// 3 is nonzero.
				switch(sourceLoadType)
				{
					case 0x0C: //speed
						if(cmd[3]!=0)
						{
							speed=(UInt16)(cmd[4]*256+cmd[5]);
						}						
						break;

					case 0x0D: //torque
						if(cmd[3]!=0)
						{
							torque=(UInt16)(cmd[6]*256+cmd[7]);							
						}
						break;

					case 0x13: //ac and dc voltage
					case 0x14: //ac current and speed
					case 0x15: //torque and speed
						break;
				}
			}
            
			// Recorded after processing so the next call can tell whether the type changed.
			lastSourceLoadType=sourceLoadType;

			Generate8960Inputs();
		}

	   
		
	
		public void Set8960SimParam(int state)
		{			
			// Also sent as byte 0 of every measurement frame.
			sourceLoadState=state;
		}	

		
		

		

		public void Generate8960Inputs()
		{
			// Only bytes 0 to 10 are filled; bytes 11 to 25 stay zero.
			byte [] measure= new Byte[26];

			int[] data=new Int32[8];   
			// Cleared first so the list holds only the newest frame.
			signals.Clear();			

			if(sourceLoadState==0)
				GenerateLoadInputs(ref data);
			else
				GeneratePowerSupplyInputs(ref data);

			
			
			measure[0]=(byte)sourceLoadState;
			// data[0] goes out big-endian in bytes 1 to 4; 8386560 (0x7FF800) gives 00 7F F8 00.
			measure[1]=(byte)(data[0] / 0x1000000);
			measure[2]=(byte)((data[0] / 0x10000)& 0xFF);			
			measure[3]=(byte)((data[0] / 0x100)& 0xFF);            
			measure[4]=(byte)(data[0] % 0x100);          
			measure[5]=(byte)(data[1] / 0x1000000);
		    measure[6]=(byte)((data[1] / 0x10000) & 0xFF);
			measure[7]=(byte)((data[1] / 0x100) & 0xFF );
			measure[8]=(byte)(data[1] % 0x100);
            // data[2] fits in two bytes because its range ends at 4095.
            measure[9]=(byte)(data[2] /0x100);
			measure[10]=(byte)(data[2] % 0x100);

            for (int i = 0; i < measure.GetLength(0); i++)
            {                
				signals.Add(measure[i]);
            }
		}

		/// <summary>
		/// Returns the live list, which the next command clears and refills.
		/// </summary>
		public ArrayList GetSignals()
		{
			return signals;
		}

		private void GeneratePowerSupplyInputs(ref int[] data)
		{				    
			Random rand=new Random();

			switch(sourceLoadType)
			{
				// Types 1 and 5 give random values; Next(n) yields 0..n-1.
				case 1:
				case 5:
					data[0]=rand.Next(8386560);
					data[1]=rand.Next(8386560);
					data[2]=rand.Next(4095);
					break;                    

				case 0xE: //pic 200 W
                    // With selector 0, current decays by the factor 0.9^delay (0.9 after 1 s);
                    // otherwise voltage rises by delay/5.
                    if(parameterType==0)
			            current-=(float)((1-Math.Pow(0.9,delay))*current);
                    else
					    voltage+=(float)(delay/5);
					
					temperature+=current/50;

					// Inverse of the set-point scaling onto 0..8386560, and temperature from
					// -100..100 onto 0..4095; 20 degrees gives 2457.
					data[0]=(int)((voltage+154.70592f)/309.3363f*8386560);
					data[1]=(int)((current+8.6021f)/17.2f*8386560);					   
					data[2]=(int)((temperature + 100)/200*4095);
					break;

				case 0xf: //pic 450 W
					
					// Voltage integrates current over the elapsed time, with delay/5/3.21 as the
					// gain.
					voltage+=(float)delay/5*current/3.21f;
					temperature+=current/50;
				
					data[0]=(int)((voltage+154.70592f)/309.3363f*8386560);
					data[1]=(int)((current+8.6021f)/17.2f*8386560);					   
					data[2]=(int)((temperature + 100)/200*4095);
					break;

				case 0x10: //chopper principal
					
					voltage+=(float)delay/5*current/3.21f;
					temperature+=current/50;
				
					data[0]=(int)((voltage+154.70592f)/309.3363f*8386560);
					data[1]=(int)((current+8.6021f)/17.2f*8386560);					   
					data[2]=(int)((temperature + 100)/200*4095);
					break;
				case 0x11://dual chopper
				    
					// Nudges voltage toward 15 from either side.
					if(voltage<15)				    
						voltage+=(float)delay/5*current/3.21f;					  					    
					else
						voltage-=(float)delay/5*current/3.21f;
					
				    temperature+=current/50;
					
				    data[0]=(int)((voltage+154.70592f)/309.3363f*8386560);
				    data[1]=(int)((current+8.6021f)/17.2f*8386560);					   
				    data[2]=(int)((temperature + 100)/200*4095);

					break;

				case 0x12://dual chopper 
					voltage+=(float)delay/5*current/3.21f;
					// Here heating grows with the product of current and voltage instead of
					// current alone.
					temperature+=current*voltage/150;					
					
					data[0]=(int)((voltage+154.70592f)/309.3363f*8386560);
					data[1]=(int)((current+8.6021f)/17.2f*8386560);					   
					data[2]=(int)((temperature + 100)/200*4095);
					break;

				case 0x13://dual chopper inverted
					voltage+=(float)delay/5*current/3.21f;
					temperature+=current*voltage/150;					
					
					data[0]=(int)((voltage+154.70592f)/309.3363f*8386560);
					data[1]=(int)((current+8.6021f)/17.2f*8386560);					   
					data[2]=(int)((temperature + 100)/200*4095);
					break;

				case 0x14://dual chopper inverted
					// Same step as 0x13 but with the opposite sign.
					voltage-=(float)delay/5*current/3.21f;
					temperature+=current*voltage/150;

					data[0]=(int)((voltage+154.70592f)/309.3363f*8386560);
					data[1]=(int)((current+8.6021f)/17.2f*8386560);					   
					data[2]=(int)((temperature + 100)/200*4095);
					break;
			}
		}

		private void GenerateLoadInputs(ref int[] data)
		{				    
			Random rand=new Random();

			// Load mode: types 0 to 0xA are random, speed and torque pass through, and any other
			// type leaves data zero.
			switch(sourceLoadType)
			{
				case 0x0:
				case 0x1:
				case 0x2:
				case 0x3:
				case 0x4:
				case 0x5:
				case 0x6:
				case 0x7:
				case 0x8:
				case 0x9:
				case 0xA:
					data[0]=rand.Next(8386560);
					data[1]=rand.Next(8386560);
					data[2]=rand.Next(4095);
					break;                    

				case 0xC: //speed
					data[0]=(int)speed;
					break;

				case 0xD: //torque
					data[1]=(int)(torque*100);
					break;

				case 0xE: //pic 200 W
					break;

				case 0xf: //pic 450 W
					break;

				case 0x10: //chopper principal
					break;

				case 0x11: //dual chopper
					break;
			}
		}
	}
}
