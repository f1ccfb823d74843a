/*
 * Static lookup from a game mode (0–8) and a level (0–9) to a map index from 0 to 5. A level
 * outside 0–9 in a known mode, or any mode outside 0–8, yields 0. For example, GetMap(2, 9)
 * returns 4 and GetMap(8, 3) returns 5.
 */
using UnityEngine;

public class MapsLevels : MonoBehaviour
{
	/// <summary>
	/// Being static, this is called through the class name and needs no MapsLevels component in the
	/// scene.
	/// </summary>
	public static int GetMap(int mode, int lvl)
	{
		int return_val=0;

		if(mode==0)
		{
			// Mode 0: levels 0–2 and 8–9 give map 0, and levels 3–7 give map 1.
			switch(lvl)
			{
			case 0: 
				return_val=0;
				break;
			case 1: 
				return_val=0;
				break;
			case 2: 
				return_val=0;
				break;

			case 3: 
				return_val=1;
				break;
			case 4: 
				return_val=1;
				break;

			case 5: 
				return_val=1;
				break;


			case 6: 
				return_val=1;
				break;
			case 7: 
				return_val=1;
				break;

			case 8: 
				return_val=0;
				break;
			case 9: 
				return_val=0;
				break;

			// Any other level in mode 0 falls back to map 0, as in every mode.
			default: 
				return_val=0;
				break;
			}
		}
		else
		if(mode==1)
		{
			// Mode 1: every level 0–9 gives map 2.
			switch(lvl)
			{
			case 0: 
				return_val=2;
				break;
			case 1: 
				return_val=2;
				break;
			case 2: 
				return_val=2;
				break;

			case 3: 
				return_val=2;
				break;
			case 4: 
				return_val=2;
				break;

			case 5: 
				return_val=2;
				break;


			case 6: 
				return_val=2;
				break;
			case 7: 
				return_val=2;
				break;

			case 8: 
				return_val=2;
				break;
			case 9: 
				return_val=2;
				break;

			default: 
				return_val=0;
				break;
			}
		}
		else
		if(mode==2)
		{
			// Mode 2: levels 0–3 give map 0, levels 4–8 give map 1, and level 9 gives map 4.
			switch(lvl)
			{
			case 0: 
				return_val=0;
				break;
			case 1: 
				return_val=0;
				break;
			case 2: 
				return_val=0;
				break;

			case 3: 
				return_val=0;
				break;
			case 4: 
				return_val=1;
				break;

			case 5: 
				return_val=1;
				break;


			case 6: 
				return_val=1;
				break;
			case 7: 
				return_val=1;
				break;

			case 8: 
				return_val=1;
				break;
			case 9: 
				return_val=4;
				break;

			default: 
				return_val=0;
				break;
			}
		}
		else
		if(mode==3)
		{
			// Mode 3: levels 0–3 give map 1, levels 4–7 give map 0, level 8 gives map 3, and level
			// 9 gives map 4.
			switch(lvl)
			{
			case 0: 
				return_val=1;
				break;
			case 1: 
				return_val=1;
				break;
			case 2: 
				return_val=1;
				break;

			case 3: 
				return_val=1;
				break;
			case 4: 
				return_val=0;
				break;

			case 5: 
				return_val=0;
				break;


			case 6: 
				return_val=0;
				break;
			case 7: 
				return_val=0;
				break;

			case 8: 
				return_val=3;
				break;
			case 9: 
				return_val=4;
				break;

			default: 
				return_val=0;
				break;
			}
		}
		else
		if(mode==4)
		{
			// Mode 4: levels 0–4 give map 1, and levels 5–9 give map 0.
			switch(lvl)
			{
			case 0: 
				return_val=1;
				break;
			case 1: 
				return_val=1;
				break;
			case 2: 
				return_val=1;
				break;

			case 3: 
				return_val=1;
				break;
			case 4: 
				return_val=1;
				break;

			case 5: 
				return_val=0;
				break;


			case 6: 
				return_val=0;
				break;
			case 7: 
				return_val=0;
				break;

			case 8: 
				return_val=0;
				break;
			case 9: 
				return_val=0;
				break;

			default: 
				return_val=0;
				break;
			}
		}
		else
		if(mode==5)
		{
			// Mode 5: levels 0–3 give map 3, levels 4–7 give map 4, and levels 8–9 give map 1.
			switch(lvl)
			{
			case 0: 
				return_val=3;
				break;
			case 1: 
				return_val=3;
				break;
			case 2: 
				return_val=3;
				break;

			case 3: 
				return_val=3;
				break;
			case 4: 
				return_val=4;
				break;

			case 5: 
				return_val=4;
				break;


			case 6: 
				return_val=4;
				break;
			case 7: 
				return_val=4;
				break;

			case 8: 
				return_val=1;
				break;
			case 9: 
				return_val=1;
				break;

			default: 
				return_val=0;
				break;
			}
		}
		else
		if(mode==6)
		{
			// Mode 6: levels 0–2 give map 0, 3–5 map 1, 6–7 map 2, 8 map 3 and 9 map 4.
			switch(lvl)
			{
			case 0: 
				return_val=0;
				break;
			case 1: 
				return_val=0;
				break;
			case 2: 
				return_val=0;
				break;

			case 3: 
				return_val=1;
				break;
			case 4: 
				return_val=1;
				break;

			case 5: 
				return_val=1;
				break;


			case 6: 
				return_val=2;
				break;
			case 7: 
				return_val=2;
				break;

			case 8: 
				return_val=3;
				break;
			case 9: 
				return_val=4;
				break;

			default: 
				return_val=0;
				break;
			}
		}
		else
		if(mode==7)
		{
			// Mode 7: levels 0–3 give map 4, levels 4–7 map 3, and levels 8–9 map 1.
			switch(lvl)
			{
			case 0: 
				return_val=4;
				break;
			case 1: 
				return_val=4;
				break;
			case 2: 
				return_val=4;
				break;

			case 3: 
				return_val=4;
				break;
			case 4: 
				return_val=3;
				break;

			case 5: 
				return_val=3;
				break;


			case 6: 
				return_val=3;
				break;
			case 7: 
				return_val=3;
				break;

			case 8: 
				return_val=1;
				break;
			case 9: 
				return_val=1;
				break;

			default: 
				return_val=0;
				break;
			}
		}
		else
		if(mode==8)
		{
			// Mode 8: every level 0–9 gives map 5.
			switch(lvl)
			{
			case 0: 
				return_val=5;
				break;
			case 1: 
				return_val=5;
				break;
			case 2: 
				return_val=5;
				break;

			case 3: 
				return_val=5;
				break;
			case 4: 
				return_val=5;
				break;

			case 5: 
				return_val=5;
				break;


			case 6: 
				return_val=5;
				break;
			case 7: 
				return_val=5;
				break;

			case 8: 
				return_val=5;
				break;
			case 9: 
				return_val=5;
				break;

			default: 
				return_val=0;
				break;
			}
		}

		// return_val starts at 0, so a mode matched by no branch returns 0.
		return return_val;
	}
}
