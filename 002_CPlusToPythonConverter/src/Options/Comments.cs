namespace Options
{
    public static class Comments
    {
        private const string TaskPrefixKey = "task_prefix";
        /// <summary>
        /// Starts the text of comments that mark code the user has to finish by hand.
        /// </summary>
        public static string TaskPrefix { get { return DorbevoSettings.GetString(TaskPrefixKey, "TODO TASK: "); } set { DorbevoSettings.SetString(TaskPrefixKey, value); } }
    }
}
