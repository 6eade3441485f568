namespace KUI {
}
