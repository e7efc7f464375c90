/*
 * Groups localized text into categories, with Commons at value zero.
 */
using UnityEngine;

public enum LocaleCategory {
	  Commons = 0
	, Name
	, System
	, StatusEffect
	, Information
	, Error
	, SNS
}
