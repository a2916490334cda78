using System.Collections.Generic;

using RaltaLia.GarmeTec.PrivoTia;

using RaltaLia.LorvaNo;
using RaltaLia.LVAcq;


namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	/// Summary description for ModuleFunctionality.
	/// </summary>
	public class ModuleFunctionality
	{
		/// <summary>
		/// Static, so each scan overwrites them and they hold the last module found by the most
		/// recent call.
		/// </summary>
		static public int firmwareVersion = 0;
		static public string serialNumber = "";
		static public byte factor = 0x00;
		
		public ModuleFunctionality()
		{
		}

		public static List<LVEmsFunctionality>	GetModuleFunctionality(LVEmsGlobal.Module	moduleType)
		{
			List<LVEmsFunctionality>	functionalityList	=	new List<LVEmsFunctionality>();

			bool	result					=	true;
			//the datas
			int	memberCount				=	0;
			int		cpt;
			int		key;
			int		baseAdd					=	0;
			int		functionCount			=	0;
			LVEmsFunctionality	functionality;
			uint	tmp;
			int		i;

			//catch the right base address depending on the module
			if(moduleType	==	LVEmsGlobal.Module.MODULE_9063)
			{
				baseAdd			=	9063;
				functionCount	=	18;	//number of function by module
			}
			else if(moduleType	==	LVEmsGlobal.Module.MODULE_8960)
			{
				baseAdd			=	8960;
				functionCount	=	7;	//number of function by module
			}

			//looking for serials into EEPROM (while)
			while(result	==	true)
			{
				//open the module to look for functionality
				AcqWrapped		acw				=	new AcqWrapped((int)moduleType, memberCount, 1000);
				functionality					= new LVEmsFunctionality();
				functionality.memberIndex		= memberCount;
				result			=	acw.GetFunctionality(functionality.keys, baseAdd);

				//if we found something
				if(result)
				{
					//retreive the serial number
					acw.GetModuleSerialNumber(ref functionality.serialNumber);
					//prepare the table
					for(cpt=0;cpt<32;cpt++)
						functionality.functionality[cpt]	=	-1;

					//initialize the counters and table
					cpt			=	0;
					//loop for every functionnality
					for(i=0;i<functionCount;i++)
					{
						//convert the functionality.ExtractSerialNumber into the uint32
						tmp		=	Utils.formatSerialToUInt32(functionality.ExtractSerialNumber(),i);
						// A function is licensed when the hash of the serial combined with its
						// index matches any of the 32 stored keys. A key matching more than once
						// adds the index again.
						for(key=0;key<32;key++)
						{
							if(functionality.keys[key]	==	Utils.hash32shiftmult(tmp))
							{
								functionality.functionality[cpt]=i;
								cpt++;
							}
						}
					}
				
					functionalityList.Add(functionality);

					//id main module, get the firmware version and form factore
					if(moduleType==LVEmsGlobal.Module.MODULE_9063)
					{
						// Version and form factor are read through different arguments for each
						// module type, and only members that answered are read.
						acw.ReadFirmwareVersion(5,0x10,0x81);
						firmwareVersion		=	(int)acw.GetFirmwareVersion();
						factor			=	acw.Get9063FormFactor(0x11);
					}
					else if(moduleType==LVEmsGlobal.Module.MODULE_8960)
					{
						acw.ReadFirmwareVersion(3,2,0x83);
						firmwareVersion		=	(int)acw.GetFirmwareVersion();
						factor			=	acw.Get8960FormFactor(0x15);
					}
					acw.GetModuleSerialNumber(ref serialNumber);
				}
				memberCount++;
				// Disposed on every pass, including the failed one that ends the loop.
				acw.Dispose();
			}
			return functionalityList;
		}
		public static int GetFirmwareVersion()
		{
			return firmwareVersion;
		}
		public static string GetSerialNumber()
		{
			return serialNumber;
		}
		public static byte GetFactor()
		{
			return factor;
		}
	}
}
