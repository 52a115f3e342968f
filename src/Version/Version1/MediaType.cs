namespace Version.Version1
{ public enum MediaType { Picture , ComparePicture,Video,Chart, Text }
}
