/// <summary>
/// Three scope levels, local, class level and global, with Local the default.
/// </summary>
internal enum Scope {
    Local,
    ClassLevel,
    Global
}
