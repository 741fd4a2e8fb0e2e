global using ViewRefresher = SceneOverlay;                       // the other copy of the view code (Container, AppSettings...) names the overlay statics ViewRefresher
global using SupportViewMode = SelectionMode;                    // same mode, SupportViewCommand names
