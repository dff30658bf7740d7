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
[Serializable]
public enum Zone
{
	Inside,
	Outside,
	Ignore,
	Block,
	Block2,
	None
}
[Serializable]
public enum Status
{
	Modified,
	Remove,
	None
}
