using UnityEngine;
using FullInspector;

/// <summary>
/// Parsed from the staff table's Type column through the shared enum parser.
/// </summary>
public enum StaffType {
	UNKNOWN,
	HEADING,
	PRODUCER,
	DIRECTOR,
	MAIN_PROGRAMMER,
	CHIEF_DESIGNER,
	MUSIC,
	OTHER,
	MEMBER_A,
	MEMBER_B,
	MEMBER_C,
	NONE
};
public class StaffTypeUtil {
	public static StaffType parse(string str) {
		return EnumUtil<StaffType>.parse(str);
	}
}
