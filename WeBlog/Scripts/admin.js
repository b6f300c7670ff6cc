// Client side of the blog's JSON actions (admin grids, widgets, uploads, tag suggestions, ratings, flags); needs jQuery.
$(function () {
    function answer(a) {
        return function (r) {
            if (r.Message) alert(r.Message);
            if (r.Success && !a.is('[data-stay]')) location.reload();
        };
    }

    // A link posting to a JSON action: data-url, data-confirm, data-field "name=inputId" sends that input's value.
    $(document).on('click', 'a.jsonPost', function (e) {
        e.preventDefault();
        var a = $(this), data = {}, field = a.attr('data-field');
        if (a.attr('data-confirm') && !confirm(a.attr('data-confirm'))) return;
        if (field) data[field.split('=')[0]] = $('#' + field.split('=')[1]).val();
        $.post(a.attr('data-url'), data, answer(a), 'json');
    });

    // Comment/Manage: sets the chosen status on the ticked comments.
    $(document).on('click', 'a.commentStatus', function (e) {
        e.preventDefault();
        var keys = $('input.commentKey:checked').map(function () { return this.value; }).get();
        $.ajax({ url: $(this).attr('data-url'), type: 'POST', traditional: true, dataType: 'json',
            data: { keys: keys, status: $('#newStatus').val() }, success: answer($(this)) });
    });

    // Sidebar: moves a widget one place up or down (its index among the listed widgets).
    $(document).on('click', 'a.widgetMove', function (e) {
        e.preventDefault();
        var admin = $(this).closest('.widgetAdmin'), row = $('.widgetAdmin').index(admin) + parseInt($(this).attr('data-step'), 10);
        $.post('/Widget/SavePosition', { id: admin.attr('data-id'), col: admin.attr('data-column') || 1, row: row }, answer($(this)), 'json');
    });

    $(document).on('click', 'a.extractSlug', function (e) {
        e.preventDefault();
        var to = $('#' + $(this).attr('data-to'));
        $.get('/Admin/ExtractSlug', { title: $('#' + $(this).attr('data-from')).val() }, function (slug) { to.val(slug); });
    });

    // Post and page forms: uploads the chosen file and appends the returned markup to the content.
    $(document).on('click', 'a.upload', function (e) {
        e.preventDefault();
        var file = $('#' + $(this).attr('data-file'))[0].files[0], to = $('#' + $(this).attr('data-to')), data = new FormData();
        if (!file) return;
        data.append('file', file);
        $.ajax({ url: '/Home/Upload', type: 'POST', data: data, processData: false, contentType: false, dataType: 'json',
            success: function (r) { if (r.Success) to.val(to.val() + r.Result); else alert(r.Message); } });
    });

    // Tags typed as text: suggests names for the last word typed; a click puts the name in its place.
    $(document).on('keyup', 'input.tagList', function () {
        var input = $(this), list = input.siblings('.tagSuggestions'), word = input.val().split(/\W+/).pop();
        if (!word) { list.empty(); return; }
        $.getJSON('/Tag/TagSuggestion', { tag: word }, function (names) {
            list.empty();
            $.each(names, function (i, name) {
                $('<a href="#"></a>').text(name).click(function (e) {
                    e.preventDefault();
                    input.val(input.val().replace(/\w+$/, name) + ', ');
                    list.empty();
                }).appendTo(list).after(' ');
            });
        });
    });

    // Rating stars drawn by Html.Ratings: a click sends the star's value.
    $(document).on('click', '.postRating .rating', function () {
        var span = $(this).closest('.postRating');
        $.post('/Post/SaveRating', { postId: span.attr('post'), rating: $(this).attr('value') }, function (r) {
            if (r.Success) span.children('span:last').text(r.Result.AverageRating + ' (' + r.Result.RatingCount + ')');
            alert(r.Message);
        }, 'json');
    });

    $(document).on('click', '#previewTheme', function (e) {
        e.preventDefault();
        window.open('/?theme=' + encodeURIComponent($('#Settings_Theme').val()));
    });
});
