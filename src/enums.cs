/*
 * Enumerates fifteen object kinds, numbered by default from 0 (TButton) to 14 (TAngryBird).
 */
using System;

[Serializable]
public enum TObjectKind
{
	TButton,
	TSwitcher,
	TJumper,
	TCube,
	TLaserCube,
	TTurret,
	TCubeGenerator,
	TPlatform,
	TEnergieTool,
	TPlayer,
	TLaser,
	TLaserAcceptor,
	TLaserFlasher,
	TPortal,
	TAngryBird
}
