global using og = BinaryHelper;                                  // og.hyb/og.hxs: the big-endian uint read/write helpers
global using ViewRefresher = SceneOverlay;                       // the other copy of the view code (Container, AppSettings...) names the overlay statics ViewRefresher
global using bqz = SelectionMode;                                // support display mode (Bendable, IntersectionViewCommand)
global using SupportViewMode = SelectionMode;                    // same mode, SupportViewCommand names
global using bnu = SettingsEditor;                               // bnu.abbw: the import/export settings dialog
