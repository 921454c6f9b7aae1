// Files outside the BralaVik namespace name these namespaces through "using BralaVik;".
global using GameBattleResource = BralaVik.GameBattleResource;
global using GameBattleXmlData = BralaVik.GameBattleXmlData;
