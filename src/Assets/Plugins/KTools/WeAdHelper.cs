namespace WeAdHelper {
}
