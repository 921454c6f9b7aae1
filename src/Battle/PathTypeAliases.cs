global using RotateType = PathType;
global using MovePathType = PathType;
