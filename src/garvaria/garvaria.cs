namespace garvaria
{
    /// <summary>
    /// Delegate taking a target and an argument array, returning an object.
    /// </summary>
    public delegate object DynamicMethodDelegate(object target, object[] args);
}
